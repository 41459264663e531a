/*
 * Handler of UnitManager2D's hit event: who attacked, and the unit that took the hit.
 */
public delegate void UnitBeAttackDelegate(AttackerInfo2D _attackerInfo, BasicUnit _sufferer);
