namespace OBMETRO.Resources
{
	/// <summary>
	/// Kind of a resource, stored as the first byte of its data block.
	/// </summary>
	public enum ResourceType : byte
	{
		None = 0,
		Image = 1,
		Data = 2,
		Text = 3,
	}
}
