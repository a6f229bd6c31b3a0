/// <summary>
/// Shader choices by number, with Undefined as zero and five named kinds.
/// </summary>
public enum EShaderType {
	Undefined = 0,
	ToonyRegular = 1,
	DiffuseZwrite = 2,
	UnlitTransparent = 3,
	SpritesDefault = 4,
    CustomGrayScale = 5,
}
