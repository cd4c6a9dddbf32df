/// <summary>
/// Marks what enemies and spells can damage.
/// </summary>
public interface IDamageable
{
}
