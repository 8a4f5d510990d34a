/// <summary>
/// Holds one integer, set once through the constructor.
/// </summary>
public class FuncContext
{
	public int a;
	public FuncContext (int a)
	{
		this.a = a;
	}
}
