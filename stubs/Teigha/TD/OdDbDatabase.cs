// Stand-in for the Teigha (ODA) SDK: an in-memory drawing database with its tables and model space.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbDatabase : OdRxObject
    {
        private const string MODEL_SPACE = "*Model_Space";

        internal OdDbDatabase()
        {
            BlockTable = new OdDbBlockTable { Database = this };
            LayerTable = new OdDbLayerTable { Database = this };
            LinetypeTable = new OdDbLinetypeTable { Database = this };
            TextStyleTable = new OdDbTextStyleTable { Database = this };
            NamedObjects = new OdDbDictionary { Database = this };
            RasterVariables = new OdDbRasterVariables { Database = this };

            var modelSpace = OdDbBlockTableRecord.createObject();
            modelSpace.setName(MODEL_SPACE);
            BlockTable.add(modelSpace);
            var layerZero = OdDbLayerTableRecord.createObject();
            layerZero.setName("0");
            LayerTable.add(layerZero);
            var standard = OdDbTextStyleTableRecord.createObject();
            standard.setName("Standard");
            TextStyleTable.add(standard);
        }

        internal OdDbBlockTable BlockTable { get; private set; }
        internal OdDbLayerTable LayerTable { get; private set; }
        internal OdDbLinetypeTable LinetypeTable { get; private set; }
        internal OdDbTextStyleTable TextStyleTable { get; private set; }
        internal OdDbDictionary NamedObjects { get; private set; }
        internal OdDbRasterVariables RasterVariables { get; private set; }
        internal OdDbBlockTableRecord ModelSpace => (OdDbBlockTableRecord)BlockTable.getAt(MODEL_SPACE).safeOpenObject();
        public bool IsDisposed { get; private set; }

        public OdDbObjectId getModelSpaceId() => BlockTable.getAt(MODEL_SPACE);

        public OdDbObjectId getBlockTableId() => BlockTable.objectId();

        public OdDbObjectId getLayerTableId() => LayerTable.objectId();

        public OdDbObjectId getLinetypeTableId() => LinetypeTable.objectId();

        public OdDbObjectId getTextStyleTableId() => TextStyleTable.objectId();

        /// <summary>
        /// Only the model layout exists here.
        /// </summary>
        public OdDbObjectId setCurrentLayout(string layoutName)
        {
            if (!string.Equals(layoutName, "Model", StringComparison.OrdinalIgnoreCase))
            {
                throw new OdError($"eKeyNotFound: layout {layoutName}");
            }

            return getModelSpaceId();
        }

        /// <summary>
        /// The extents of the visible model space entities; invalid when there are none.
        /// </summary>
        internal OdGeExtents3d ModelSpaceExtents()
        {
            var extents = new OdGeExtents3d();
            foreach (var entity in ModelSpace.Entities.Where(e => !e.isErased() && e.visibility() == Visibility.kVisible))
            {
                entity.geomExtentsBestFit(extents);
            }

            return extents;
        }

        /// <summary>
        /// A copy of the whole database without the erased objects; changing it leaves this one alone.
        /// </summary>
        public OdDbDatabase wblock()
        {
            var copy = (OdDbDatabase)MemberwiseClone();
            var copies = new Dictionary<OdDbObject, OdDbObject>();
            copy.BlockTable = OdDbObject.Copy(BlockTable, copy, copies);
            copy.LayerTable = OdDbObject.Copy(LayerTable, copy, copies);
            copy.LinetypeTable = OdDbObject.Copy(LinetypeTable, copy, copies);
            copy.TextStyleTable = OdDbObject.Copy(TextStyleTable, copy, copies);
            copy.NamedObjects = OdDbObject.Copy(NamedObjects, copy, copies);
            copy.RasterVariables = OdDbObject.Copy(RasterVariables, copy, copies);
            return copy;
        }

        /// <summary>
        /// Writes a text listing of the layers, text styles, blocks and model space entities: this
        /// stand-in has no DWG writer.
        /// </summary>
        public void writeFile(string path, SaveType saveType, DwgVersion version)
        {
            var lines = new List<string> { $"# {saveType} {version} written by the Teigha stand-in" };
            lines.AddRange(Names(LayerTable).Select(n => "LAYER " + n));
            lines.AddRange(Names(TextStyleTable).Select(n => "STYLE " + n));
            lines.AddRange(Names(BlockTable).Select(n => "BLOCK " + n));
            lines.AddRange(ModelSpace.Entities.Where(e => !e.isErased()).Select(e => $"ENTITY {e.GetType().Name} {e.layer()}"));
            File.WriteAllLines(path, lines);
        }

        public override void Dispose()
        {
            IsDisposed = true;
        }

        private static IEnumerable<string> Names(OdDbSymbolTable table)
        {
            var iterator = table.newIterator();
            for (iterator.start(); !iterator.done(); iterator.step())
            {
                yield return iterator.getRecord().getName();
            }
        }
    }
}
