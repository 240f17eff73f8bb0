/*
 * Fills a flat list with made-up nodes for one system and returns what
 * SourceTreeViewBuilder.BuildHierarchy makes of it. BuildMockTreeView appends a system node, then
 * 50 top-level folder tags, each with one to five sub-tags, each holding two to thirty data
 * sources, so one call gives 100 to 300 tags and 100 to 7500 data sources. Each tag and data
 * source is an NSubstitute substitute with stubbed members, wrapped in its node model, and an
 * unseeded Random makes the shape and flags differ between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NSubstitute;
using Dranetia.Phoenix.Interfaces.Devices;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView.Mock
{
    public class MockSourceTreeViewBuilder : ITreeViewBuilder
    {
        #region ITreeViewBuilder Members

        /// <summary>
        /// Only the first entry of systems is used; tags, dataSources and all option flags are
        /// ignored, and an empty systems list makes First throw.
        /// </summary>
        public IList<TreeNodeModel> BuildTreeView(IList<ISerSystem> systems, IList<ISerTag> tags, IList<ISerDataSource> dataSources, bool includeDataSourceWithNoTag = true, bool includeFoldersWithNoDataSources = true, bool addUncategorizedFolder = true, IDictionary<string, Serenity.Enums.FolderTagState> savedFolderTagState = null)
        {
            IList<TreeNodeModel> data = new List<TreeNodeModel>();
            BuildMockTreeView(data, systems.First());
            return SourceTreeViewBuilder.BuildHierarchy(data);
        }

        #endregion

        private IList<TreeNodeModel> BuildMockTreeView(IList<TreeNodeModel> data, ISerSystem serSystem)
        {
            Random random = new Random();
            int tagId, subTagId;
            // Tags and sub-tags share tagNum, so their IDs never collide (top tag 1, its sub-tags
            // 2 and 3, next top tag 4); data sources count separately from 1, and systemId stays 1
            // for all of them.
            int tagNum = 1, dataSourceId = 1, systemId = 1;
            
            SystemTreeNodeModel sys = new SystemTreeNodeModel(serSystem);
            data.Add(sys);
            
            int x = 50;
            while (x-- > 0)
            {
                tagId = tagNum++;
                var tag = BuildMockFolderTagTreeNodeModel(tagId, sys.ID, string.Format("Tag {0}", tagId));
                data.Add(tag);

                // Random.Next excludes its upper bound, so this gives 1 to 5 sub-tags, and the
                // range below gives 2 to 30 data sources per sub-tag.
                int subTags = random.Next(1, 6);
                while (subTags-- > 0)
                {
                    subTagId = tagNum++;
                    var subTag = BuildMockFolderTagTreeNodeModel(subTagId, tag.ID, string.Format("Tag {0}", subTagId));
                    data.Add(subTag);

                    int y = random.Next(2, 31);
                    while (y-- > 0)
                    {
                        // Each Next(0, 2) == 0 is an even coin flip for audio, reduced video,
                        // online and PTZ, and Next(1, 5) picks a streaming device type value from
                        // 1 to 4.
                        var dataSource =
                            BuildMockDataSourceTreeNodeModel(dataSourceId, systemId, subTag.ID, string.Format("DataSource {0}", dataSourceId),
                            random.Next(0, 2) == 0, random.Next(0, 2) == 0, random.Next(0, 2) == 0, random.Next(0, 2) == 0, random.Next(1, 5));
                        data.Add(dataSource);

                        dataSourceId++;
                    }                    
                }                
            }

            return data;
        }

        private FolderTagTreeNodeModel BuildMockFolderTagTreeNodeModel(int id, string parentId, string name)
        {
            var serTag = Substitute.For<ISerTag>();
            // ID is stubbed with Returns, while Name and ParentId are assigned and read back
            // through the substitute's properties.
            serTag.ID.Returns(id.ToString());
            serTag.Name = name;
            serTag.ParentId = parentId;
            return new FolderTagTreeNodeModel(serTag);
        }

        private DataSourceTreeNodeModel BuildMockDataSourceTreeNodeModel(int id, int systemId, string parentId, string name, bool hasAudio, bool reducedVideo, bool isOnline, bool isPtz, int steamingDeviceType)
        {
            var dataSource = Substitute.For<ISerDataSource>();
            dataSource.ID.Returns(id.ToString());
            dataSource.SystemId.Returns(systemId.ToString());
            dataSource.Name = name;
            dataSource.HasAudio.Returns(hasAudio);
            dataSource.IsOnline.Returns(isOnline);
            dataSource.IsPTZ.Returns(isPtz);
            dataSource.DeviceType.Returns(2);
            dataSource.IsAuthenticated.Returns(true);
            dataSource.LinkedPtzInfo.Returns((IList<ISerLinkedPtzInfo>)null);
            var streamingInfo = Substitute.For<IStreamingDeviceInfo>();
            streamingInfo.DeviceType.Returns((StreamingDeviceType)steamingDeviceType);
            dataSource.DeviceInfo.Returns(streamingInfo);
            var dataInterfaces = new List<ISerDataInterface>();
            var dataInterface = Substitute.For<ISerDataInterface>();
            // The single data interface reports Reduced or Full according to the reducedVideo
            // flip.
            dataInterface.Protocol.Returns(reducedVideo ? Serenity.Interfaces.StreamProtocol.Reduced
                                                        : Serenity.Interfaces.StreamProtocol.Full);
            dataInterfaces.Add(dataInterface);
            dataSource.DataInterfaces.Returns(dataInterfaces);

            return new DataSourceTreeNodeModel(dataSource, parentId);
        }
    }
}
