namespace Top
{
	/// <summary>
	/// Top screen panels, left to right; panel n sits (n - 2) canvas widths right of Default.
	/// </summary>
	public enum Panel
	{
		Option = 1,	// settings
		Default = 2,	// top
		Level01 = 3,	// Beginner
		Level02 = 4,	// Expert
		Level03 = 5,	// Professional
		Level04 = 6,	// Master
		Level05 = 7,	// Demigod
		Level06 = 8,	// Creator
	}
}
