/// <summary>
/// Declares one parameterless MatchWon call for implementing types to provide.
/// </summary>
public interface IMatchWon
{
    void MatchWon();
}
