/*
 * Unity helpers for destroying a transform's children and for toggling UI objects, which resets
 * button animators before they are hidden. There is also a dictionary lookup that falls back to a
 * default.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods {

	public static void DestroyChildren(this Transform transform) {
		// Destroy is deferred until the end of the frame, so childCount stays the same during the
		// loop, and DetachChildren then unparents all the children at once.
		for(var i=0; i<transform.childCount; i++) {
			GameObject.Destroy(transform.GetChild(i).gameObject);
		}
		transform.DetachChildren();
	}

	public static void SetActiveUI(this GameObject obj, bool state) {
		if(obj.activeSelf != state) {
			// Button animators are reset only when hiding an object that is currently active in
			// the hierarchy.
			if(!state && obj.activeInHierarchy) {
				SaveAnimationState(obj);
			}
			obj.SetActive(state);
		}
	}

	private static void SaveAnimationState(GameObject obj) {
		if(obj.activeSelf) {
			var button = obj.GetComponent<Button>();
			var animator = obj.GetComponent<Animator>();
			// Only a button whose animator's first clip is named Normal gets a zero-duration
			// cross-fade, then three zero-time updates to apply it at once.
			if(button != null && animator != null && animator.runtimeAnimatorController.animationClips[0].name == "Normal") {
				animator.CrossFade(0, 0);
				for(var i=0; i<3; i++) {
		    		animator.Update(0);
				}
			}
		    // Recursion goes only through objects that are themselves active, since the check
		    // above wraps it.
		    for(var i=0; i<obj.transform.childCount; i++) {
		    	SaveAnimationState(obj.transform.GetChild(i).gameObject);
		    }
		}
	}

	public static V GetValue<K,V>(this Dictionary<K,V> dict, K key, V defVal) {
		return dict.TryGetValue(key, out var foundValue) ? foundValue : defVal;
	}

}
