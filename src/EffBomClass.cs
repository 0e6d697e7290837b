/*
 * Effect component whose per-frame _Proc step does nothing.
 */
using UnityEngine;

public class EffBomClass : EffectBaseClass
{
	protected override void _Proc()
	{
	}
}
