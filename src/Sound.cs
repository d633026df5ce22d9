/*
 * Keeps one sound object alive across scene loads and destroys any duplicate that appears when the
 * first scene loads again.
 */
using UnityEngine;

/// <summary>
/// 声音控制
/// </summary>
public class Sound : MonoBehaviour {

	public void Awake() {
		//切换场景时，Sound对象不会销毁
		DontDestroyOnLoad (this);
		//若scene中已经存在对象，则销毁，（解决从过场景回到第一场景时，在次初始化）
		if (FindObjectsOfType(GetType()).Length >1 ) {
			Destroy (gameObject);  
		}
	}






}
