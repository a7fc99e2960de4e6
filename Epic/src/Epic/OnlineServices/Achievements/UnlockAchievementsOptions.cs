/*
 * Carries one user id and an array of achievement ids.
 */
namespace Epic.OnlineServices.Achievements
{
	public class UnlockAchievementsOptions
	{
		public ProductUserId UserId { get; set; }

		public string[] AchievementIds { get; set; }
	}
}
