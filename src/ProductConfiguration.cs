/// <summary>
/// Server settings of one product (car) from get_config.jsp: how many video ads (maxAdCount, from
/// CarConfiguration, its earlier form) or shares (maxShareCount) unlock it.
/// </summary>
public class ProductConfiguration : CarConfiguration
{
	public int maxShareCount;
}
