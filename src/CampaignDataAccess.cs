/// <summary>
/// Holds the current campaign level number in one static property shared across the process.
/// </summary>
public static class CampaignDataAccess {
	public static int Level { get; set; }
}
