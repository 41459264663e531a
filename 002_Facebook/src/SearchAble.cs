/*
 * Something UnitManager2D's search queue can ask for a target: IsNeedSearch tells whether it wants
 * one now, SearchTarget looks for it and returns what it found (or null).
 */
public interface SearchAble
{
    bool IsNeedSearch();

    BasicUnit SearchTarget();
}
