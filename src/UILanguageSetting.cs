/*
 * A language picker window whose buttons each set the game language from a number in their name,
 * refresh the menu text and briefly show the controller recommendation.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class UILanguageSetting : MonoBehaviour
{
    [SerializeField] public GameObject win_LanguageSetting;
    [SerializeField] GameObject[] btn_Language;

    public static UILanguageSetting Instance { get; private set; }

    protected virtual void OnEnable()
    {
        for (int i = 0; i < btn_Language.Length; i++)
        {
            // A local copy, so each listener captures its own button rather than the loop
            // variable.
            var languageType = btn_Language[i];
            languageType.GetComponent<Button>().onClick.AddListener(() => ClickLanguage(languageType));
        }
    }

    protected virtual void OnDisable()
    {

    }

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Opens the language picker; choosing a language closes it again (ClickLanguage).
    /// </summary>
    public void UIOpen()
    {
        win_LanguageSetting.SetActive(true);
    }

    void ClickLanguage(GameObject btn)
    {
        // The name must be btn_Language followed by a number, e.g. btn_Language2 gives 2, cast to
        // LANGUAGE; a non-numeric suffix makes Convert throw.
        var type = Convert.ToInt16(btn.name.Replace("btn_Language", string.Empty));
        StringDataMgr.Instance.SetLanguage((LANGUAGE)type);
        UIMenu_Stable.Instance.UpdateTextLanguage();

        win_LanguageSetting.SetActive(false);

        UIMenu_Stable.Instance.ControllerRecommend.SetActive(true);
        // The recommendation hides again after 4 s.
        this.SetDelayCall(4.0f, UIMenu_Stable.Instance.CloseRecommend);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
