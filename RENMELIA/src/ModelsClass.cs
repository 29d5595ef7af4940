namespace RENMELIA
{
	/// <summary>
	/// 描 述：模块实体类
	/// </summary>
	public class ModelsClass
	{

	}
}
