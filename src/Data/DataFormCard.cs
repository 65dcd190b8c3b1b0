/// <summary>
/// A card row; GameManager only keeps a field of this type.
/// </summary>
public class DataFormCard
{
}
