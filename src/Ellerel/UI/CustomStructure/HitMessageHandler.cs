/*
 * Turns a hit-message value into the text and color to show. PERFECT also plays a one-shot UI
 * sound and gets magenta with a localized string. NONE gets white and empty text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ellerel.UI.CustomStructure
{
    class HitMessageHandler
    {
        static IDictionary<eHitMessage, Color> Colors;

        static HitMessageHandler()
        {
            Colors = new Dictionary<eHitMessage, Color>()
            {
                {eHitMessage.NONE, Color.white},
                {eHitMessage.PERFECT, new Color(1f, 0f, 1f, 1f)},
            };
        }

        static public void Process(eHitMessage eMsg, out string message, out Color color)
        {
            message = string.Empty;
            color = Color.white;

            if (eMsg == eHitMessage.PERFECT)
            {
                FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.AttackPerfectEvent);
            }

            // The dictionary indexer throws KeyNotFoundException for any value other than the two
            // entries in Colors.
            color = Colors[eMsg];

            message = (eMsg == eHitMessage.PERFECT) ? StringDataMgr.Instance.GetString("Str_InLevel_01") : string.Empty;
        }
    }
}
