/*
 * Holds a target user id and a local user id for a query.
 */
namespace Epic.OnlineServices.Achievements
{
	public class QueryPlayerAchievementsOptions
	{
		public ProductUserId TargetUserId { get; set; }

		public ProductUserId LocalUserId { get; set; }
	}
}
