/*
 * Lists integration choices: none, or one of two named variants.
 */
namespace Torletia.Install.Wizard
{
	public enum EPiServerIntegration
	{
		NONE, 
		V461,
		VCMS
	}
}
