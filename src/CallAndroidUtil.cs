/*
 * Lazily creates one shared helper that calls a named Java method on the current Unity Android
 * activity, passing the given arguments straight through.
 */
using UnityEngine;

public class CallAndroidUtil {


	private static CallAndroidUtil instance;
	public static CallAndroidUtil GetInstance{
		get
		{
			// The setter can replace the instance; assigning null makes the next read build a
			// fresh one.
			if (instance == null) {
				instance = new CallAndroidUtil ();
			}

			return instance;
		}

		set
		{
			instance = value;
		}
	}

	/// <summary>
	/// 调用Android中的方法
	/// </summary>
	/// <param name="methodName">方法名</param>
	/// <param name="args">参数</param>
	public void CallAndroid(string methodName, params object[] args){

		//指定你要访问的类
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		//获取这个类中的对象，访问java类中的静态属性
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
		{
			//调用java中的方法
			jo.Call (methodName, args);
		}
	}
}
