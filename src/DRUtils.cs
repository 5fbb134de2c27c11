/*
 * Returns true only when running in the Windows or macOS Unity editor.
 */
using UnityEngine;

public class DRUtils : MonoBehaviour
{

	public static bool EditorMode()
	{
		return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
	}

}
