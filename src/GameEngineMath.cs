public static class GameEngineMath
{
	/// <summary>
	/// Maps value from [sourceMin, sourceMax] linearly onto [targetMin, targetMax].
	/// </summary>
	public static float ScaleValueWithSource(float value, float sourceMin, float sourceMax, float targetMin, float targetMax)
	{
		return targetMin + (value - sourceMin) * (targetMax - targetMin) / (sourceMax - sourceMin);
	}
}
