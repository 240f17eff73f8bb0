/*
 * Builds icon brushes for tab-related objects through one lazily created shared instance.
 * ConvertToBrush first classifies the value with PopulateIconData into either a tab kind flag or a
 * cell grid layout. A kind maps to a brush made from an image resource, and a layout maps to a
 * VisualBrush that renders the layout's cells through an ItemsControl styled by a resource key.
 * Both kinds of brush go through one concurrent cache keyed by a prefixed string, so repeated
 * conversions with the same inputs return the same brush instance.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Prime.Salvo.Models;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.Tab.TrafficXpertTab;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity.Interfaces.Custom;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class TabIconConverterHelper
    {
        /// <summary>
        /// Resolved when the instance is constructed, so the locator must be able to supply an
        /// ITabLayoutManager before Instance is first read; only the ISerTab branch uses it.
        /// </summary>
        private readonly ITabLayoutManager _layoutManager = CommonViewModelLocator.Resolve<ITabLayoutManager>();
        private readonly ConcurrentDictionary<string, Brush> _brushCache = new ConcurrentDictionary<string, Brush>();

        public TabIconConverterHelper()
        {
        }

        /// <summary>
        /// The shared instance is created on first access by InstanceProvider; the public
        /// constructor still allows separate instances, each with its own cache.
        /// </summary>
        public static TabIconConverterHelper Instance
        {
            get { return InstanceProvider.Value; }
        }

        /// <summary>
        /// The flags are tested in a fixed order, so a value is drawn as a layout only when no kind
        /// flag is set. Returns null when nothing matched, when no layout was found, or when the
        /// image resource is missing.
        /// </summary>
        public Brush ConvertToBrush(object value, string layoutIconStyleKey, string investigationImageKey,
            string workspaceImageKey, string monitorWallImageKey, string trafficXpertImageKey,
            double width, double height, Brush foregroundBrush)
        {
            var data = PopulateIconData(value);

            if (data.IsInvestigation)
            {
                return GetImageSourceBrush(investigationImageKey);
            }
            else if (data.IsWorkspace)
            {
                return GetImageSourceBrush(workspaceImageKey);
            }
            else if(data.IsMonitorWall)
            {
                return GetImageSourceBrush(monitorWallImageKey);
            }
            else if (data.IsTrafficXpert)
            {
                return GetImageSourceBrush(trafficXpertImageKey);
            }
            else if (data.Layout != null)
            {
                return GetVisualBrush(data.Layout, layoutIconStyleKey, width, height, foregroundBrush);
            }

            return null;
        }

        /// <summary>
        /// Checks the value against each type in order and stops at the first match, so a value
        /// fitting several types takes the earliest branch; an unmatched value gives no flags and a
        /// null layout. For a tab definition, the TabType picks a flag, and any other type,
        /// Workspace included, falls back to the definition's Layout.
        /// </summary>
        private IconData PopulateIconData(object value)
        {
            ISerCellGridDefinition layout = null;
            var isInvestigation = false;
            var isWorkspace = false;
            var isMonitorWall = false;
            var isTrafficXpert = false;

            if (value is InvestigationTabViewModel)
            {
                isInvestigation = true;
            }
            else if (value is WorkspaceDefinitionModel)
            {
                isWorkspace = true;
            }
            else if (value is Dranetia.Phoenix.UI.Tab.TrafficXpertTab.TrafficXpertTabViewModel)
            {
                isTrafficXpert = true;
            }
            else if (value is TabViewModel)
            {
                layout = ((TabViewModel)value).CurrentLayout;
            }
            else if (value is ITabDefinitionModel)
            {
                var itemDef = value as ITabDefinitionModel;

                switch (itemDef.TabType)
                {
                    case TabType.Investigation:
                        isInvestigation = true;
                        break;
                    case TabType.MonitorWall:
                        isMonitorWall = true;
                        break;
                    case TabType.TrafficXpert:
                        isTrafficXpert = true;
                        break;
                    default:
                        layout = itemDef.Layout;
                        break;
                }
            }
            else if (value is SavedTabDefinitionModel)
            {
                layout = (value as SavedTabDefinitionModel).Layout;
            }
            else if(value is ISerTab)
            {
                // A live tab only carries a layout ID, so the layout is looked up through the
                // layout manager by its type string.
                string tabLayoutTypeKey = (value as ISerTab).CurrentLayoutId.ToLayoutTypeString();
                layout = _layoutManager.GetLayout(tabLayoutTypeKey);
            }
            else if (value is ISerCellGridDefinition)
            {
                layout = (value as ISerCellGridDefinition);
            }

            return new IconData()
            {
                Layout = layout,
                IsInvestigation = isInvestigation,
                IsWorkspace = isWorkspace,
                IsMonitorWall = isMonitorWall,
                IsTrafficXpert = isTrafficXpert
            };
        }

        private Brush GetVisualBrush(ISerCellGridDefinition layout, string layoutIconStyleKey, double width, double height, Brush foregroundBrush)
        {
            // The key combines layout ID, style key, size, the brush's string form and the cell
            // count. For example, 40 by 30 with four cells and 40 by 30 with six cells are cached
            // separately.
            var key = string.Format("GetVisualBrush:{0},{1},{2},{3},{4},{5}",
                layout.ID, layoutIconStyleKey, width, height, foregroundBrush, layout.Cells?.Count ?? 0);

            return _brushCache.GetOrAdd(key, (key_) => CreateVisualBrush(layout, layoutIconStyleKey, width, height, foregroundBrush));
        }

        private VisualBrush CreateVisualBrush(ISerCellGridDefinition layout, string layoutIconStyleKey, double width,
            double height, Brush foregroundBrush)
        {
            var output = new VisualBrush(GenerateVisual(layout, layoutIconStyleKey, width, height, foregroundBrush));

            // A frozen brush cannot change and can be used from any thread, which lets one cached
            // instance serve every caller.
            if (output.CanFreeze)
            {
                output.Freeze();
            }

            return output;
        }

        private UIElement GenerateVisual(ISerCellGridDefinition layout, string layoutIconStyleKey, double width,
            double height, Brush foregroundBrush)
        {
            // If the style key is missing from the application resources, the as cast leaves Style
            // null and the default ItemsControl look applies.
            var grid = new ItemsControl()
            {
                Style = (Application.Current.Resources[layoutIconStyleKey] as Style),
                ItemsSource = layout.Cells
            };

            grid.Width = width;
            grid.Height = height;

            if (foregroundBrush != null)
            {
                grid.Foreground = foregroundBrush;
            }

            // The control is never added to a visual tree, so layout is run by hand here; without
            // Measure and Arrange it would have no size and the brush would draw nothing.
            grid.Measure(new Size(width, height));
            grid.Arrange(new Rect(new Size(grid.DesiredSize.Width, grid.DesiredSize.Height)));

            return grid;
        }

        private Brush GetImageSourceBrush(string imageKey)
        {
            var key = "GetImageSourceBrush:" + imageKey;
            return _brushCache.GetOrAdd(key, (key_) => CreateImageSourceBrush(imageKey));
        }

        private ImageBrush CreateImageSourceBrush(string imageKey)
        {
            // TryFindResource returns null for a missing key, so a missing image gives a null
            // brush, and GetOrAdd stores that null under the key.
            var source = Application.Current.TryFindResource(imageKey) as ImageSource;

            if (source != null)
            {
                var output = new ImageBrush(source);

                if (output.CanFreeze)
                {
                    output.Freeze();
                }

                return output;
            }

            return null;
        }

        private static readonly Lazy<TabIconConverterHelper> InstanceProvider
            = new Lazy<TabIconConverterHelper>(() => new TabIconConverterHelper());

        /// <summary>
        /// Result of PopulateIconData: at most one flag is set, and Layout is set only when no flag
        /// is.
        /// </summary>
        private struct IconData
        {
            public bool IsInvestigation;
            public bool IsWorkspace;
            public bool IsMonitorWall;
            public bool IsTrafficXpert { get; internal set; }
            public ISerCellGridDefinition Layout;
        }
    }
}
