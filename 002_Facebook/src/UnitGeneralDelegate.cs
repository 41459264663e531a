/*
 * Handler of a unit event that carries only the unit: a unit finished starting, was destroyed or
 * went back to the pool (UnitManager2D and UnitFactory2D events).
 */
public delegate void UnitGeneralDelegate(BasicUnit _unit);
