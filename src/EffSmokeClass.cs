/*
 * Smoke effect with no per-frame behaviour; _Proc does nothing.
 */
using UnityEngine;

public class EffSmokeClass : EffectBaseClass {
	
	public EffSmokeClass()
	{
		
	}
	
	protected override void  _Proc()
	{
	}

}
