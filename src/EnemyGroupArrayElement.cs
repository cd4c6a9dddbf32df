/// <summary>
/// A spawner's group for one wave, spawned after delay seconds of unpaused time.
/// </summary>
[System.Serializable]
public class EnemyGroupArrayElement
{
    public float delay;
    public EnemyGroup group;
}
