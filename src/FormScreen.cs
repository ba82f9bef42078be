/*
 * Collects an identifier before a game: the continue button stores the typed text in the saved
 * data and sets StartGame to run after the close animation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FormScreen : AScreen
{
    [SerializeField] Button continueBTN;
    [SerializeField] TMP_InputField identifierField;
    [SerializeField] Image errorPanel;

    /// <summary>
    /// Captured in Start so EnableErrorPanel can restore the panel's starting colours each time it
    /// is shown.
    /// </summary>
    Color panelInitialColor;
    Color panelTextInitialColor;

    //Local vars
    TextMeshProUGUI errorPanelText;

    protected override void Awake()
    {
        base.Awake();

        continueBTN.onClick.AddListener(OnClickContinue);
    }

    void Start()
    {
        errorPanelText = errorPanel.GetComponentInChildren<TextMeshProUGUI>(true);
        panelInitialColor = errorPanel.color;
        panelTextInitialColor = errorPanelText.color;
    }

    public override void Close()
    {
        base.Close();
        UIManager.Instance.PlayChalkBoardSound(false);
    }

    void OnClickContinue()
    {
        UIManager.Instance.PlayClickSound();
        SaveData();

        ActionAfterCloseAnimation = GameManager.Instance.StartGame;
        Close();
    }

    void SaveData()
    {
        ReadAndWriteDatas.instance.datas.identifier = identifierField.text;
    }

    void EnableErrorPanel(bool isEnable)
    {
        if (isEnable)
        {
            errorPanel.color = panelInitialColor;
            errorPanelText.color = panelTextInitialColor;
        }
        errorPanel.gameObject.SetActive(isEnable);

        // The error panel and the continue button are never shown together: showing one hides the
        // other.
        continueBTN.gameObject.SetActive(!isEnable);
    }

    public void OnClickToggle()
    {
        UIManager.Instance.PlayToggleSound(true);
    }

    protected override void OnDestroy()
    {
        continueBTN.onClick.RemoveListener(OnClickContinue);
    }
}
