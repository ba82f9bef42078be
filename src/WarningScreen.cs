/*
 * A screen whose continue button plays the click sound, stores showing the title screen in
 * ActionAfterCloseAnimation and calls Close; Awake adds that listener and OnDestroy removes it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class WarningScreen : AScreen
{
    [SerializeField] private Button continueBTN;

    protected override void Awake()
    {
        base.Awake();

        continueBTN.onClick.AddListener(OnContinue);
    }


    private void OnContinue()
    {
        UIManager.Instance.PlayClickSound();
        ActionAfterCloseAnimation = () => { UIManager.Instance.ShowScreen(UIManager.SCREEN.TITLE); };
        Close();
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();

        continueBTN.onClick.RemoveListener(OnContinue);
    }
}
