/// <summary>
/// Holds fixed tuning numbers for three robot modes (normal, defense and attack), with the same
/// seven settings for each mode. Across the modes, the switch values and the assist range are
/// identical. The defense percent, the assault limit and choose counts, and the retreat delay
/// differ, for example a defense percent of 10, 20 and 0.
/// </summary>
public class RobotActionData
{
	public const int NORMAL_SWITCH_OTHER = 60;
	public const int NORMAL_SWITCH_BACK = 60;
	public const int NORMAL_DEFENSE_PERCENT = 10;
	public const int NORMAL_ASSULT_LIMIT_NUM = 5;
	public const int NORMAL_ASSULT_CHOOSE_NUM = 3;
	public const int NORMAL_RETREAT_DELAY = 6;
	public const int NORMAL_ASSIST_RANGE = 800;

	public const int DEFENSE_SWITCH_OTHER = 60;
	public const int DEFENSE_SWITCH_BACK = 60;
	public const int DEFENSE_DEFENSE_PERCENT = 20;
	public const int DEFENSE_ASSULT_LIMIT_NUM = 8;
	public const int DEFENSE_ASSULT_CHOOSE_NUM = 5;
	public const int DEFENSE_RETREAT_DELAY = 3;
	public const int DEFENSE_ASSIST_RANGE = 800;

	public const int ATTACK_SWITCH_OTHER = 60;
	public const int ATTACK_SWITCH_BACK = 60;
	public const int ATTACK_DEFENSE_PERCENT = 0;
	public const int ATTACK_ASSULT_LIMIT_NUM = 3;
	public const int ATTACK_ASSULT_CHOOSE_NUM = 3;
	public const int ATTACK_RETREAT_DELAY = 10;
	public const int ATTACK_ASSIST_RANGE = 800;
}
