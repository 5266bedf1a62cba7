// The state and the layout of a decoration (Decorate.UpdateState).
public enum DecorateState
{
    /// <summary>
    /// Values follow declaration order, from 0.
    /// </summary>
    NotOpen,
    Current,
    AlreadyComplete,
}

public enum DecorateAlignment
{
    LeftAlignment,
    RightAlignment,
    Smaller,
    Enlarge,
    Normal,
}
