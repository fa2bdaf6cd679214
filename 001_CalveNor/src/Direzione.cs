/// <summary>
/// Six directions: up and down, each also paired with left and right.
/// </summary>
public enum Direzione
{
	Su,
	Giu,
	SuSinistra,
	SuDestra,
	GiuSinistra,
	GiuDestra
}
