namespace Users
{
	/// <summary>
	/// The kinds of feedback the reputation service takes, from 0 in this order.
	/// </summary>
	public enum ReputationFeedbackType
	{
		FairPlayKillsTeammates,
		FairPlayCheater,
		FairPlayTampering,
		FairPlayQuitter,
		FairPlayKicked,
		CommunicationsInappropriateVideo,
		CommunicationsAbusiveVoice,
		InappropriateUserGeneratedContent,
		PositiveSkilledPlayer,
		PositiveHelpfulPlayer,
		PositiveHighQualityUserGeneratedContent
	}
}
