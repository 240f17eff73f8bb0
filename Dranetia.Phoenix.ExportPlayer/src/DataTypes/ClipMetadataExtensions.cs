/*
 * Maps a clip's RenderPipeline onto two other enumerations, ExportType and PipelineType, so code
 * that needs either one can get it from the same metadata. Both methods throw
 * ArgumentNullException for null metadata. Each sends the three panoramic render types to the
 * member of the same name. Standard, and any other value, goes to a fallback member.
 */
using System;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.Interfaces.Devices;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    public static class ClipMetadataExtensions
    {
        /// <summary>
        /// Determines whether a clip is ExportType.Panomorph or not. Returns ExportType.Default when metadata
        /// RenderPipeline has RenderType.Standard.
        /// </summary>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public static ExportType GetExportType(this ClipMetadata metadata)
        {
            if (metadata == null) throw new ArgumentNullException(nameof(metadata));

            switch (metadata.RenderPipeline)
            {
                case ClipMetadata.RenderType.Optera:
                    return ExportType.Optera;
                case ClipMetadata.RenderType.Evolution:
                    return ExportType.Evolution;
                case ClipMetadata.RenderType.Fisheye:
                    return ExportType.Fisheye;
                // Standard lands here, and so does any integer cast to RenderType that is not a
                // declared member. Either way the export is treated as a plain, non-panoramic one.
                default:
                    return ExportType.Default;
            }
        }

        public static PipelineType GetPipelineType(this ClipMetadata metadata)
        {
            if (metadata == null) throw new ArgumentNullException(nameof(metadata));

            switch (metadata.RenderPipeline)
            {
                case ClipMetadata.RenderType.Optera:
                    return PipelineType.Optera;
                case ClipMetadata.RenderType.Evolution:
                    return PipelineType.Evolution;
                case ClipMetadata.RenderType.Fisheye:
                    return PipelineType.Fisheye;
                // Standard and unknown render types get PipelineType.None, which means no
                // panoramic rendering pipeline is selected for the clip.
                default:
                    return PipelineType.None;
            }
        }
    }
}
