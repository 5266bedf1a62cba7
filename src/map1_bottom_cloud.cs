/*
 * Flies one cloud across the screen over and over. On enable it records the screen size, resets
 * and hides the cloud and restarts a coroutine. After one second, that coroutine repeatedly shows
 * the cloud, sends it along a curved path and waits before the next flight. Each flight picks a
 * new scale, new start and end heights, and two jittered midpoints.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class map1_bottom_cloud : MonoBehaviour {

    [SerializeField]
    Transform _cloudTrans;

    [SerializeField]
    Vector2 _origPos;

    int offsetX=1500;

    int width;
    int height;
    int count;

    Vector2 posStart;
    Vector2 posEnd;

    float flyTime = 15;

    void OnEnable()
    {
        width = Screen.width;
        height = Screen.height;
        _cloudTrans.localPosition = _origPos;
        _cloudTrans.gameObject.SetActive(false);

        // Stopping by name before starting by name means only one flight loop runs.
        StopCoroutine("StartCloudFly");
        StartCoroutine("StartCloudFly");
    }
    

    IEnumerator StartCloudFly()
    {
        yield return new WaitForSeconds(1);
        while(true)
        {
            _cloudTrans.gameObject.SetActive(true);
            UpdateCloud();
            
            // The wait is 22.5 to 25.5 s, while each flight lasts 11.25 to 22.5 s, so a flight
            // ends before or as the next one starts.
            yield return new WaitForSeconds((flyTime) * Random.Range(1.5f,1.7f));
        }
    }

    void UpdateCloud()
    {       
        _cloudTrans.localScale = Vector2.one*Random.Range(2.5f,6f);
        // The start and end points sit offsetX beyond half the screen width on each side. For
        // example, a 1080-wide screen runs x from 2040 to -2040, with y between 0 and a fifth of
        // the screen height.
        posStart = new Vector2(width*0.5f+offsetX, Random.Range(0, height * 0.2f));
        posEnd = new Vector2(-(width * 0.5f + offsetX), Random.Range(0, height * 0.2f));
        _cloudTrans.localPosition = posStart;
        Vector3[] wayPoints = new Vector3[4];

        wayPoints[0] = posStart;
        wayPoints[3] = posEnd;

        // The inner waypoints sit a quarter and three quarters of the way along, each moved up or
        // down by up to 200 units, which bends the Catmull-Rom path.
        wayPoints[1] = new Vector2(posStart.x*0.75f+posEnd.x*0.25f, posStart.y*0.75f + posEnd.y * 0.25f + Random.Range(-200, 200));
        wayPoints[2] = new Vector2(posStart.x*0.25f+ posEnd.x * 0.75f, posEnd.y*0.75f+ posStart.y * 0.25f  + Random.Range(-200, 200));

        Debug.Log(posStart + ":" + posEnd);

        // Killing the old path tween keeps a new flight from fighting the previous one. On
        // completion the cloud hides until the loop shows it again.
        _cloudTrans.DOKill();
        _cloudTrans
            .DOLocalPath(wayPoints, (flyTime)*Random.Range(0.75f,1.5f), PathType.CatmullRom, PathMode.Full3D, 10)
            .SetEase(Ease.Linear)
            .SetLookAt(1, new Vector3(1, 0, 0))
            .OnComplete(() => { _cloudTrans.gameObject.SetActive(false); });
    }
}
