/*
 * Lazily creates one shared navigator that reports the active scene's name and loads another scene
 * by name through Unity's SceneManager.
 */
using UnityEngine.SceneManagement;

namespace EduUtils.Interface.Navigation
{
	public class Navigator
	{
		static Navigator instance;

		public static Navigator getInstance()
		{
			if (instance == null) instance = new Navigator();
			return instance;
		}

		public string currentScene { get { return SceneManager.GetActiveScene().name; } }

		public void LoadLevel(string scene)
		{
			SceneManager.LoadScene(scene);
		}
	}
}
