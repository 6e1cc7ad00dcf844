using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows up to three rule icons for a game mode, tinted by whether each rule is enabled.
/// </summary>
public class GameModeRulesListPrefabManager : MonoBehaviour
{
    private AppStatesManager mAppStatesManager;

    [SerializeField]
    private Image Rule_0_image;
    [SerializeField]
    private Image Rule_1_image;
    [SerializeField]
    private Image Rule_2_image;

    [SerializeField]
    private Color EnabledColor;
    [SerializeField]
    private Color DisabledColor;

    [SerializeField]
    private bool AutoSetSelectedGameModeRules = false;

    GameModeContainer_SO GameMode_SO;

    // - Called when we reopen the Page - Check that you don't have problems with re-fetcthing the GameMode
    private void OnEnable()
    {
        // Clears first, so icons from a previously shown mode never stay when the new one has
        // fewer rules.
        HideAll();

        if (AutoSetSelectedGameModeRules)
        {
            SetSelectedGameModeRules();
        }
    }

    private void Awake()
    {
        mAppStatesManager = m_AppController.current.GetComponent<AppStatesManager>();
    }

    public void SetRulesByGameModeIndex(int index)
    {
        HideAll();

        SetGameMode(index);

        DrawRules();
    }

    public void ClearRules()
    {
        HideAll();
    }

    // seleziona la Game Mode aperta dal menu di select
    private void SetSelectedGameModeRules()
    {
        // Fetch data from Scriptable Object
        HideAll();

        int indexSelected = mAppStatesManager.gamePageState.GameModeIndex;

        SetGameMode(indexSelected);

        // Run draw preview //
        DrawRules();
    }

    // Hide all Image Components
    private void HideAll()
    {
        Rule_0_image.gameObject.SetActive(false);
        Rule_1_image.gameObject.SetActive(false);
        Rule_2_image.gameObject.SetActive(false);
    }

    // gets data from ScriptableObject
    private void SetGameMode(int index)
    {
        this.GameMode_SO = GameModesDataListManager.current.GetGameModeSO(index);
    }

    // Tells the Image Components to draw Image - Width based Layout component!
    // on the based of the index.
    // It's formatted like this: Health is Index 0! and goes on..
    private void DrawRules()
    {
        // Entries past index 2 have no image and are skipped by SetRuleIcon.
        for (int i = 0; i < GameMode_SO.RulesSpriteList.Count; i++)
        {
            SetRuleIcon(i, GameMode_SO.RulesSpriteList[i], GameMode_SO.RulesEnabledList[i]);
        }
    }

    // Method used to set the Sprite icon and whether it is enabled or not
    private void SetRuleIcon(int index, Sprite icon, bool isEnabled)
    {
        switch (index)
        {
            case 0:
                Rule_0_image.sprite = icon;
                if(isEnabled)
                {
                    Rule_0_image.color = EnabledColor;
                }
                else
                {
                    Rule_0_image.color = DisabledColor;
                }
                Rule_0_image.gameObject.SetActive(true);
                break;

            case 1:
                Rule_1_image.sprite = icon;
                if (isEnabled)
                {
                    Rule_1_image.color = EnabledColor;
                }
                else
                {
                    Rule_1_image.color = DisabledColor;
                }
                Rule_1_image.gameObject.SetActive(true);
                break;

            case 2:
                Rule_2_image.sprite = icon;
                if (isEnabled)
                {
                    Rule_2_image.color = EnabledColor;
                }
                else
                {
                    Rule_2_image.color = DisabledColor;
                }
                Rule_2_image.gameObject.SetActive(true);
                break;
        }
    }
}
