/*
 * Calls LocaleManager.Instance.LanguageChange on every click of the attached Button, which
 * RequireComponent guarantees is present.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Button))]
public class LocaleButton : MonoBehaviour
{
    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(ChangeLocale);
    }

    public void ChangeLocale()
    {
        LocaleManager.Instance.LanguageChange();
    }
}
