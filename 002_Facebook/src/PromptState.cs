/*
 * How a middle born point prompt shows.
 */
public enum PromptState
{
    Static,
    Flicker,
    Hide
}
