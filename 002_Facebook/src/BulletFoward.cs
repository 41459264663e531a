/*
 * Which way a super bullet flies: at its target, horizontally or vertically.
 */
public enum BulletFoward
{
    Target,
    Hor,
    Ver
}
