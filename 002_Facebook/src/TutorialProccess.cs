/*
 * The steps of the tutorial that other classes check.
 */
public enum TutorialProccess
{
    None,
    P_2_08_WaitEnemyHurtByAirforce
}
