/*
 * Shows a banner whose texture depends on the effect type and the language, then removes itself
 * after 60 frames. InitAttack resets the timer and puts the Japanese or other texture on the
 * bagooon1 child; other types load nothing. _Proc counts down, then destroys the object and asks
 * EffectManager to release it.
 */
using UnityEngine;

public class EffBreakRushClass : EffectBaseClass
{

	public override void InitAttack(MonoBehaviour obj)
	{
		string sLoadPath= string.Empty;
		m_iEndTimer = 60;
		if(GlobalVariable.Instance.GetSystemData().GetLanguage() == LanguageType.Japan)
		{
			if(m_eType == EffectType.BreakRush01)
			{
				sLoadPath = "design/UI/BreakRush/break_1_j";
			}
			else if(m_eType == EffectType.BreakRush02)
			{
				sLoadPath = "design/UI/BreakRush/break_2_j";
			}
		}
		else
		{
			if(m_eType == EffectType.BreakRush01)
			{
				sLoadPath = "design/UI/BreakRush/break_1_e";
			}
			else if(m_eType == EffectType.BreakRush02)
			{
				sLoadPath = "design/UI/BreakRush/break_2_e";
			}
		}
		if(sLoadPath != string.Empty)
		{
			Texture pTexture = (Texture)Resources.Load(sLoadPath);
			transform.FindChild("bagooon1").GetComponent<UITexture>().mainTexture = pTexture;
		}

	}


	protected override void _Proc()
	{
		if(--m_iEndTimer == 0)
		{
			Destroy(gameObject);
			EffectManager.Instance.ReleaseEffect(this);
		}
	}
	protected int m_iEndTimer = 60;
}
