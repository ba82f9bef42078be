/*
 * Credits page; its back button plays a click, closes, and then shows whichever screen UIManager
 * holds as the previous one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : AScreen
{
    [SerializeField] Button backBTN;

    protected override void Awake()
    {
        base.Awake();

        backBTN.onClick.AddListener(OnBack);
    }

    void OnBack()
    {
        UIManager.Instance.PlayClickSound();
        ActionAfterCloseAnimation = () => UIManager.Instance.ShowScreen(UIManager.Instance.prevScreen);
        Close();
    }

    protected override void OnDestroy()
    {
        backBTN.onClick.RemoveListener(OnBack);
    }
}
