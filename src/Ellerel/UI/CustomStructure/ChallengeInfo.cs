/*
 * Holds inspector-assigned references to a challenge's star images, message text and completion
 * marker, and lets other code set star transparency, message text and marker visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Ellerel.UI.CustomStructure
{
    [System.Serializable]
    public class ChallengeInfo
    {
        [SerializeField] private Image[] _stars;
        [SerializeField] private TextMeshProUGUI _message;
        [SerializeField] private GameObject _completeMark;

        public void ResetAlpha()
        {
            // Zero alpha makes every star fully transparent without disabling its object.
            SetAlpha(0f);
        }
        public void SetAlpha(float alpha)
        {
            foreach (var star in _stars)
            {
                // Skips empty slots in the inspector-filled array so one unassigned star doesn't
                // stop the rest from updating.
                if(star != null)
                {
                    star.SetAlpha(alpha);
                }
            }
        }
        public void SetMessage(string text)
        {
            _message.text = text;
        }

        public void SetCompleteMark(bool isActive)
        {
            _completeMark.SetActive(isActive);
        }
    }
}
