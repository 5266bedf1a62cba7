using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// How the popups come and go. A popup's panel moves in: it is shown, grows to its own scale and
// fades in through a CanvasGroup (the popups read that CanvasGroup's alpha to fade their Spine
// animations along). It moves out the other way and is then hidden. UI_MoveOut closes the popup
// for good: a second after it is out (the callers' own delayed steps run first), the popup it belongs
// to (the root of its hierarchy, as popups are instantiated without a parent) is destroyed, which
// fires the popup's OnDisable/OnDestroy.
// UI_MoveOut_Popup and UI_MoveOut_Paper only hide the panel: the popup's script goes on (the
// level popup still loads the level once the loading screen asks it to).
public class UIMovement
{
    private const float MoveTime = 0.3f;

    private static UIMovement instance;

    private readonly Dictionary<GameObject, Vector3> restScales = new Dictionary<GameObject, Vector3>();

    public static UIMovement GetInstance()
    {
        if (instance == null)
        {
            instance = new UIMovement();
        }
        return instance;
    }

    public void UI_MoveIn(GameObject go)
    {
        MoveIn(go, Vector3.one * 0.8f);
    }

    public void UI_MoveOut(GameObject go)
    {
        MoveOut(go, Vector3.one * 0.8f, true);
    }

    public void UI_MoveIn_Popup(GameObject go)
    {
        MoveIn(go, Vector3.one * 0.5f);
    }

    public void UI_MoveOut_Popup(GameObject go)
    {
        MoveOut(go, Vector3.one * 0.5f, false);
    }

    // paper: unrolls from a line and rolls up again
    public void UI_MoveIn_Paper(GameObject go)
    {
        MoveIn(go, new Vector3(1f, 0f, 1f));
    }

    public void UI_MoveOut_Paper(GameObject go)
    {
        MoveOut(go, new Vector3(1f, 0f, 1f), false);
    }

    private void MoveIn(GameObject go, Vector3 from)
    {
        if (go == null)
        {
            return;
        }
        Vector3 rest = RestScale(go);
        CanvasGroup group = Group(go);
        go.transform.DOKill();
        group.DOKill();
        go.SetActive(true);
        go.transform.localScale = Vector3.Scale(rest, from);
        group.alpha = 0f;
        group.DOFade(1f, MoveTime);
        go.transform.DOScale(rest, MoveTime).SetEase(Ease.OutBack);
    }

    private void MoveOut(GameObject go, Vector3 to, bool isClose)
    {
        if (go == null)
        {
            return;
        }
        Vector3 rest = RestScale(go);
        CanvasGroup group = Group(go);
        go.transform.DOKill();
        group.DOKill();
        group.DOFade(0f, MoveTime);
        go.transform.DOScale(Vector3.Scale(rest, to), MoveTime).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (go == null)
            {
                return;
            }
            go.SetActive(false);
            go.transform.localScale = rest;
            if (isClose)
            {
                restScales.Remove(go);
                Object.Destroy(go.transform.root.gameObject, 1f);
            }
        });
    }

    private Vector3 RestScale(GameObject go)
    {
        Vector3 rest;
        if (!restScales.TryGetValue(go, out rest))
        {
            rest = go.transform.localScale;
            restScales[go] = rest;
        }
        return rest;
    }

    private static CanvasGroup Group(GameObject go)
    {
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = go.AddComponent<CanvasGroup>();
        }
        return group;
    }
}
