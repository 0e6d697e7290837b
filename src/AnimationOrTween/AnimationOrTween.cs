namespace AnimationOrTween
{
	/// <summary>
	/// 再生方向
	/// </summary>
	public enum Direction
	{
		Reverse	= -1,
		Toggle	= 0,
		Forward	= 1,
	}

	/// <summary>
	/// 再生後に無効化する条件
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction: DisableAfterReverse is -1 like Reverse, and DisableAfterForward
		/// is 1 like Forward.
		/// </summary>
		DisableAfterReverse	= -1,
		DoNotDisable		= 0,
		DisableAfterForward	= 1,
	}

	/// <summary>
	/// 再生前に有効化する条件
	/// </summary>
	public enum EnableCondition
	{
		DoNothing		= 0,
		EnableThenPlay	= 1,
	}
}
