namespace EvviTro
{
    /// <summary>
    /// The states AnimationSprites.GetSprite maps to a sprite sequence.
    /// </summary>
    public enum AnimationState
    {
        Idle,
        NPCChase,
        NPCSleep,
        Walk,
        Distract,
        WalkDistract,
        Stuck,
        StuckDistract
    }
}
