/*
 * On-screen log viewer. Awake subscribes to Unity's log event, and every message is appended to a
 * StringBuilder that OnGUI shows in a full-width scroll view covering half the screen height. An
 * Open button reveals the view. Clear empties the text and resets the scroll position, and Close
 * hides the view while logging continues in the background.
 */
using UnityEngine;
using System.Text;

public class UnityLogConsole : MonoBehaviour
{
	Vector2 ScrollPosition;
	StringBuilder StrBuilder;
	bool IsHiding;

	void OnLogCallback(string condition, string stackTrace, LogType type)
	{
		// 每条log都是 logString，stackTrace 和 LogType 的组合
		// LogType 有很多种，对于中间的 \n 能起到一定的换行作用
		StrBuilder.AppendFormat("{0}\n{1}{2}\n\n", condition, stackTrace, type);
	}

	void Awake()
	{
		StrBuilder = new StringBuilder();
		IsHiding = true;

		// 注册监听 log 回调函数
		Application.logMessageReceived += OnLogCallback;
	}

	void OnDestroy()
	{
		// 由 MonoBehavior 对象管理的组件，所以在这里对事件注销是十分必要的，不然在游戏里会报错很多
		Application.logMessageReceived -= OnLogCallback;
	}

	void OnGUI()
	{
		if (IsHiding)
		{
			if (GUILayout.Button("Open", GUILayout.Width(100), GUILayout.Height(50)))
			{
				IsHiding = false;
			}
		}
		else
		{
            // The shared skin's scrollbar sizes are doubled for this scroll view and restored
            // right after. The backups are read every frame, so without the restore the sizes
            // would double again on each OnGUI call.
            float backupHs = GUI.skin.horizontalScrollbar.fixedHeight;
            float backupHst = GUI.skin.horizontalScrollbarThumb.fixedHeight;
            float backupVs = GUI.skin.verticalScrollbar.fixedWidth;
            float backupVst = GUI.skin.verticalScrollbarThumb.fixedWidth;
            float zoomRatio = 2;
            GUI.skin.horizontalScrollbar.fixedHeight = backupHs * zoomRatio;
            GUI.skin.horizontalScrollbarThumb.fixedHeight = backupHst * zoomRatio;
            GUI.skin.verticalScrollbar.fixedWidth = backupVs * zoomRatio;
            GUI.skin.verticalScrollbarThumb.fixedWidth = backupVst * zoomRatio;

			ScrollPosition = GUILayout.BeginScrollView(ScrollPosition, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height / 2));
			GUILayout.TextField(StrBuilder.ToString());
			GUILayout.EndScrollView();

            GUI.skin.horizontalScrollbar.fixedHeight = backupHs;
            GUI.skin.horizontalScrollbarThumb.fixedHeight = backupHst;
            GUI.skin.verticalScrollbar.fixedWidth = backupVs;
            GUI.skin.verticalScrollbarThumb.fixedWidth = backupVst;

            GUILayout.BeginHorizontal();
			{
				if (GUILayout.Button("Clear", GUILayout.Height(50)))
				{
					// Removing the whole length empties the text while the builder keeps its
					// allocated capacity.
					StrBuilder.Remove(0, StrBuilder.Length);
					ScrollPosition = Vector2.zero;
				}

				if (GUILayout.Button("Close", GUILayout.Height(50)))
				{
					IsHiding = true;
				}
			}
			GUILayout.EndHorizontal();
		}
	}
}
