/*
 * Shows one entry's number or text on the child label named "Num", with "+ " before every entry
 * except index 0, and can tint that label.
 */
using UnityEngine;

public class FactoryInfomationItem : MonoBehaviour {
    private UILabel m_pLabel;
    public FactoryInfomationItem(){}

    void Awake()
    {
        m_pLabel = transform.FindChild("Num").GetComponent<UILabel>();
    }

    public void SetValue(int index, int iNum)
    {
        // SetValue can be called before Awake has run, so the label is found here if it is still
        // missing.
        if (!m_pLabel)
        {
            m_pLabel = transform.FindChild("Num").GetComponent<UILabel>();
        }

        // Index 0 shows the formatted number alone, and any other index puts "+ " in front of it.
        m_pLabel.text = (index == 0 ? string.Empty : "+ ") + GlobalVariable.Instance.NumberSpacing(iNum, true);
    }

    public void SetValue(int index, string text)
    {
        if (!m_pLabel)
        {
            m_pLabel = transform.FindChild("Num").GetComponent<UILabel>();
        }

        m_pLabel.text = (index == 0 ? string.Empty : "+ ") + text;
    }

    public void SetColor(Color color)
    {
        if (!m_pLabel)
        {
            m_pLabel = transform.FindChild("Num").GetComponent<UILabel>();
        }

        // Turns on the gradient and sets only its bottom colour, so the top colour stays as it
        // was.
        m_pLabel.applyGradient = true;
        m_pLabel.gradientBottom = color;
    }

    public void SetActive(bool bFlag)
    {
        transform.gameObject.SetActive(bFlag);
    }
}
