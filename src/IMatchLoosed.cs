/// <summary>
/// Declares one parameterless MatchLoosed call for implementing types to provide.
/// </summary>
public interface IMatchLoosed
{
    void MatchLoosed();
}
