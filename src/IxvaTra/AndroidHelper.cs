/*
 * Thin static wrappers over Unity's Java interop: one builds an AndroidJavaClass from a fully
 * qualified name, the other reads a static object field from such a class.
 */
using UnityEngine;


namespace IxvaTra
{
	public class AndroidHelper
	{
		public AndroidHelper()
		{
		}


		/// <summary>
		/// 获取java类
		/// </summary>
		/// <param name="className">类名</param>
		/// <returns></returns>
		public static AndroidJavaClass GetJavaClass(string className){
			return new AndroidJavaClass(className);
		}


		public static AndroidJavaObject GetJavaObject(AndroidJavaClass jc, string objectName){
			return jc.GetStatic<AndroidJavaObject>(objectName);
		}

	
	}

}
