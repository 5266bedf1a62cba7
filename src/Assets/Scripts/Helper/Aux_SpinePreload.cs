/*
 * In Awake, warms each listed Spine prefab: it builds the state data, clones the prefab, and sets
 * every animation on track 0 in turn.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Aux_SpinePreload : MonoBehaviour {

    [SerializeField]
    private SkeletonAnimation[] _preloadList = null;
    private List<GameObject> _cache = new List<GameObject>();

    void Awake() {
        preload();
    }

    void preload() {
        for (int i = 0; i < _preloadList.Length; ++i) {
            var preloadAni = _preloadList[i];
            if (preloadAni == null) {
                continue;
            }
            preloadAni.skeletonDataAsset.GetAnimationStateData();

            var go = Instantiate(preloadAni.gameObject) as GameObject;
            preloadAni = go.GetComponent<SkeletonAnimation>();
            preloadAni.skeletonDataAsset.GetAnimationStateData();

            foreach (var item in preloadAni.Skeleton.Data.Animations) {
                preloadAni.state.SetAnimation(0, item.Name, false);
            }

            // The clone is deactivated and kept in _cache, so the warmed object stays referenced.
            go.SetActive(false);
            _cache.Add(go);
        }
    }
}
