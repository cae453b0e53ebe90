using Lean;
using UnityEngine;

/// <summary>
/// Particle effects drawn on the UI, kept beside the HamsterdamUGUIManager: the trail behind the
/// tutorial hand, and the swipe trail (hidden again by HamsterdamUGUIManager.DisableSwipeEffect).
/// </summary>
public class EllerelUGUIParticleManager : MonoBehaviour
{
	[SerializeField] private GameObject _tutorialHandTrail;

	public static EllerelUGUIParticleManager Get()
	{
		HamsterdamUGUIManager ui = HamsterdamUGUIManager.Get();
		EllerelUGUIParticleManager manager = ui.GetComponent<EllerelUGUIParticleManager>();
		if (manager == null)
		{
			manager = ui.gameObject.AddComponent<EllerelUGUIParticleManager>();
		}
		return manager;
	}

	public bool EnableTutorialHandTrail
	{
		get { return _tutorialHandTrail != null && _tutorialHandTrail.activeSelf; }
		set
		{
			if (_tutorialHandTrail != null)
			{
				_tutorialHandTrail.SetActive(value);
			}
		}
	}

	public void EnableSwipeEffect(LeanFinger finger)
	{
		HamsterdamUGUIManager.Get().ShowSwipeEffect(finger);
	}
}
