/*
 * Keeps a capped list of label buttons inside a ScrollRect. EnqueueButton instantiates the prefab,
 * sets its text, wires its click to raise OnLabelButtonClickEvent with the caller's index, appends
 * it and drops the oldest button beyond 30. UpdateView then reparents every button into the
 * content, places them top-down 20 units apart and sets the scrollbar to 0. OnDestroy destroys the
 * buttons still held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollViewCtrl : MonoBehaviour
{
	#region public variables
	/// <summary>
	/// Receives the callbackIndex given to EnqueueButton for the clicked button.
	/// </summary>
	public System.Action<int> OnLabelButtonClickEvent;
	#endregion

	#region serialized
	[SerializeField]
    private GameObject LabelButtonPrefab = null; 
    [SerializeField]
    private bool _ignoreRedundantLabelButton= true;
	#endregion

	#region const
	/// <summary>
	/// When an add makes 31 buttons, the oldest is removed, leaving 30.
	/// </summary>
	private static readonly int MAX_BUTTON_AMOUNT = 30;
	#endregion

	#region private variables
	private ScrollRect _scrollRect = null;
    private IList<Button> _labelButtons = new List<Button>();

    #endregion

    #region Unity MonoBehaviour Methods
    private void Awake()
    {

    }
    private void OnDestroy()
    {
        foreach (var btn in _labelButtons)
        {
            btn.onClick.RemoveAllListeners();
            btn.transform.SetParent(null);
            UnityEngine.Object.Destroy(btn.gameObject);
        }
    }
    #endregion

    #region public methods
    public bool EnqueueButton(int callbackIndex, string label)
    {
		if (_ignoreRedundantLabelButton)
		{
			// Compares only with the newest button, so earlier duplicates are accepted; with no
			// buttons the comparison is against an empty string, so an empty label is refused.
			if (GetLastLabelButtonText().CompareTo(label) == 0) 
				return false;
        }

        var tempGo = UnityEngine.Object.Instantiate(LabelButtonPrefab);
        var tempBtn = tempGo.GetComponent<Button>();

        tempBtn.GetComponentInChildren<Text>().text = label;
        // Each listener captures its own callbackIndex.
        tempBtn.onClick.AddListener(() =>
        {
			if (OnLabelButtonClickEvent != null) OnLabelButtonClickEvent(callbackIndex);
        });
        _labelButtons.Add(tempBtn);
        if (_labelButtons.Count > MAX_BUTTON_AMOUNT) DequeueButton();
        UpdateView();

		return true;
    }
    #endregion

    #region private methods
    private void DequeueButton()
    {
        // Index 0 is the oldest button, so removal is first in, first out.
        var result = _labelButtons[0];
        _labelButtons.RemoveAt(0);

        result.onClick.RemoveAllListeners();
        // Destroy takes effect at frame end, so the button is detached first to leave the
        // hierarchy at once.
        result.transform.SetParent(null);
        UnityEngine.Object.Destroy(result.gameObject);
    }
    private void UpdateView()
    {
        var scrollRoot = ScrollRect().transform as RectTransform;
        var v2 = new Vector2(scrollRoot.sizeDelta.x, scrollRoot.sizeDelta.y);
        var count = _labelButtons.Count;

        for(int i = 0; i < count; i++)
        {
            var currentRect = _labelButtons[i].transform as RectTransform;
            currentRect.SetParent(ScrollRect().content);
            // y = root height − i × 20 − half the button height, e.g. 400 − 2 × 20 − 15 = 345 for
            // i = 2 and a 30-high button.
            currentRect.anchoredPosition = new Vector2(0, v2.y - i * 20 - currentRect.sizeDelta.y / 2);
        }
        // Reads the cached field, which the ScrollRect() calls above have already filled.
        _scrollRect.verticalScrollbar.value = 0.0f;
    }
    private ScrollRect ScrollRect()
    {
        // Looks up the component once and caches it.
        if (_scrollRect == null) _scrollRect = GetComponent<ScrollRect>();
        return _scrollRect;
    }
    private string GetLastLabelButtonText()
    {
        if (_labelButtons.Count == 0) return string.Empty;
        var count = _labelButtons.Count;
        var lastBtn = _labelButtons[count - 1];
        var labelContents = lastBtn.GetComponentInChildren<Text>().text;
        return labelContents;
    }
	#endregion
}
