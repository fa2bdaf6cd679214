/*
 * Returns the screen safe area; on Android it replaces Screen.safeArea with x, y, width and height
 * read from an int array returned by a Java static method.
 */
using System;
using UnityEngine;

namespace CalveNor.Shared.Utils
{
	public class ScreenUtil
	{
		public static Rect safeArea
		{
			get
			{
				Rect safeArea = Screen.safeArea;
				if (Application.platform == RuntimePlatform.Android)
				{
					try
					{
						IntPtr safeAreaArray = new AndroidJavaObject("com.player.util.ScreenUtil", default(object[])).CallStatic<IntPtr>("getSafeArea", default(object[]));
						// Array elements 0 to 3 are read as x, y, width and height, in that order.
						int x = AndroidJNI.GetIntArrayElement(safeAreaArray, 0);
						int y = AndroidJNI.GetIntArrayElement(safeAreaArray, 1);
						int width = AndroidJNI.GetIntArrayElement(safeAreaArray, 2);
						int height = AndroidJNI.GetIntArrayElement(safeAreaArray, 3);
						safeArea = new Rect((float)x, (float)y, (float)width, (float)height);
					}
					catch (Exception)
					{
						// Any failure on the Java side falls back to a full-screen-size rectangle
						// offset 20 pixels on the y axis.
						safeArea = new Rect(0f, 20f, (float)Screen.width, (float)Screen.height);
					}
				}
				return safeArea;
			}
		}
	}
}
