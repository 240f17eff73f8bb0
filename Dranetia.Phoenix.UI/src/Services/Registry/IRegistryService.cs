/*
 * Provides one query whose result is a nullable version value, so callers must handle null.
 */
using Dranetia.Phoenix.Common.Model;

namespace Dranetia.Phoenix.UI.Services.Registry
{
	public interface IRegistryService
	{
		DranetiaVersion? GetOpsCenterUpgradeFromVersion();
	}
}
