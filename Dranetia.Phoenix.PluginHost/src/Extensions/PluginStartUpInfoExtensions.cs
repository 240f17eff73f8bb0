/*
 * Converts plugin startup descriptions in both directions between the plugin-facing
 * PluginStartupInfo and the IPC message PluginStartUpInfo. The two methods mirror each other field
 * by field, but the trip is not exact.
 */
using Dranetia.Phoenix.PluginHost.IPC.Services;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Extensions
{
	public static class PluginStartUpInfoExtensions
	{
		/// <summary>
		/// Bits equal to 32 becomes X86 and any other value becomes X64. For example, Bits 16 comes
		/// back as 64 after converting both ways. Null Description and Parameters become empty
		/// strings and a null Name becomes "N/A", so the message never receives null for those
		/// three fields.
		/// </summary>
		public static PluginStartUpInfo ToStartUpInfo(this PluginStartupInfo startupInfo)
		{
			return new PluginStartUpInfo()
			       {
				       Architecture = startupInfo.Bits == 32 ? PluginStartUpInfo.Types.Architecture.X86 : PluginStartUpInfo.Types.Architecture.X64,
		               Description = startupInfo.Description ?? string.Empty,
		               AssemblyName = startupInfo.AssemblyName,
		               FullAssemblyPath = startupInfo.FullAssemblyPath,
		               IsOverlay = startupInfo.IsOverlay,
		               Key = startupInfo.Key,
		               MainClass = startupInfo.MainClass,
		               Name = startupInfo.Name ?? "N/A",
		               Parameters = startupInfo.Parameters ?? string.Empty,
		               PluginID = startupInfo.PluginID,
		               Version = startupInfo.Version
			       };
		}

		/// <summary>
		/// Only X64 yields 64 Bits and any other architecture yields 32. The strings are copied
		/// without substitution, so a "N/A" or empty default from the other direction stays in
		/// place.
		/// </summary>
		public static PluginStartupInfo ToStartupInfo(this PluginStartUpInfo startUpInfo)
		{
			return new PluginStartupInfo()
			       {
				       AssemblyName = startUpInfo.AssemblyName,
                       Description = startUpInfo.Description,
                       FullAssemblyPath = startUpInfo.FullAssemblyPath,
                       Bits = startUpInfo.Architecture == PluginStartUpInfo.Types.Architecture.X64 ? 64 : 32,
                       IsOverlay = startUpInfo.IsOverlay,
                       Key = startUpInfo.Key,
                       MainClass = startUpInfo.MainClass,
                       Name = startUpInfo.Name,
                       Parameters = startUpInfo.Parameters,
                       PluginID = startUpInfo.PluginID,
                       Version = startUpInfo.Version
			       };
		}
	}
}
