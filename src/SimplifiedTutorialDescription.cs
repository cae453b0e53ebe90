using System;
using UnityEngine;

/// <summary>
/// The pages of the short tutorial window (UISimplifiedTutorial). The asset holds every page it
/// knows (_tutorialPages); usingTutorial lists, in showing order, the indices of the pages shown
/// now. A page has a title, a text, and images that take turns every ImageSwitchFrequency seconds.
/// </summary>
public class SimplifiedTutorialDescription : ScriptableObject
{
    [Serializable]
    public class TutorialPage
    {
        public string Title = string.Empty;
        public string Content = string.Empty;
        public Sprite[] ImageList = new Sprite[0];
        public float ImageSwitchFrequency = 1f;
    }

    [SerializeField]
    private TutorialPage[] _tutorialPages = new TutorialPage[0];

    public int[] usingTutorial = new int[0];

    /// <summary>
    /// The page shown at that place of the window (0 is the first page shown).
    /// </summary>
    public TutorialPage GetTutorialData(int idx)
    {
        return _tutorialPages[usingTutorial[idx]];
    }
}
