namespace MelbeNix
{
	/// <summary>
	/// Specifies how the text-value is to be regarded.
	/// </summary>
	public enum CultureInfoType
	{
		/// <summary>
		/// Values are explicit, so stored numbers keep their meaning if members are reordered.
		/// </summary>
		Neutral = 0,
		Specific = 1,
		NeutralOrSpecific = 2,
	}
}
