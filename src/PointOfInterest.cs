/// <summary>
/// Base for points owned once the game's highest owned index reaches poiIndex; subclasses set the
/// game through Init.
/// </summary>
public abstract class PointOfInterest
{
    public int poiIndex;
    
    protected PointOfInterest()
    {
    }

    public Game Game { get; private set; }

    public bool IsOwned
    {
        get
        {
            // A null Game, before Init, makes the comparison false.
            return this.Game?.MaxOwnedPOIIndex >= this.poiIndex;
        }
    }

    protected void Init(Game game)
    {
        this.Game = game;
    }
    
    public virtual void Update()
    {
    }
}
