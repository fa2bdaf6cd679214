/// <summary>
/// A choice between two and three dimensions, as me2D or me3D.
/// </summary>
public enum Dimensioni
{
	me2D,
	me3D
}
