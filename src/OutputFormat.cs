namespace RenveVo
{
	/// <summary>
	/// The output formats that FormatConverter writes.
	/// </summary>
	public enum OutputFormat
	{
		CSV,
		HPF,
		MAT,
		XLS,
		XLSX,
		C3D
	}
}
