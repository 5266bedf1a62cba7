/*
 * Shows the Chinese block for CN and the English block otherwise, resizing the shared container to
 * the visible block. Language-change events are handled only while enabled, and OnEnable re-checks
 * the language so a change made while disabled still applies.
 */
using UnityEngine;
using Fenrirel.Language;
using UnityEngine.UI;
using DG.Tweening.Core.Easing;

public class PrivacyPanelLanguageContent : MonoBehaviour {
    public RectTransform contentRt;
    public RectTransform enContent;
    public RectTransform zhContent;
    private LanguageType _currentLgType;

    private void Start() {
        // Start refreshes unconditionally, because the field's default value may already equal the
        // current language and make OnEnable skip its refresh.
        Refresh();
    }

    private void OnEnable() {
        LanguageUtil.instance.onLanguageChange += Refresh;

        if (_currentLgType != LanguageUtil.instance.languageType) {
            //切換語系。
            Refresh();
        }
    }

    private void OnDisable() {
        LanguageUtil.instance.onLanguageChange -= Refresh;
    }

    private void Refresh() {
        _currentLgType = LanguageUtil.instance.languageType;
        if (_currentLgType == LanguageType.CN) {
            zhContent.gameObject.SetActive(true);
            enContent.gameObject.SetActive(false);
            contentRt.sizeDelta = zhContent.sizeDelta;
        }
        else {
            zhContent.gameObject.SetActive(false);
            enContent.gameObject.SetActive(true);
            contentRt.sizeDelta = enContent.sizeDelta;
        }
    }
}
