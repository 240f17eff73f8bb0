/*
 * Builds and keeps map markers inside an ODA drawing database. Each embedded icon becomes a block
 * definition holding a raster image and a text attribute, and callers place, move, rescale, hide
 * or remove references to those blocks by their own string ids. The static constructor writes the
 * icons to a temp folder, the constructor turns each PNG found there into a block, and
 * LoadRasterImage adds a background image as one more block placed at the origin. Every reference
 * goes on a layer and uses a text style, both created under random names. SaveDrawingForUpload
 * strips them and all these blocks from a copy before writing it to a temp DWG. Marker scale,
 * label offset, label height and label visibility come from the shared map settings, and existing
 * references only pick up changed settings when UpdateMarkerSettings or UpdateBlockReference runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using Esri.ArcGISRuntime.Mapping;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Maps.Icons;
using Dranetia.Serenity.Interfaces.Custom;
using Teigha.Core;
using Teigha.TD;
using Visibility = Teigha.TD.Visibility;

namespace Dranetia.Phoenix.Maps.Oda
{
    /// <summary>
    /// Owns the wrapped database for its lifetime: Dispose releases the cached object ids and then
    /// the database itself, so no other method should be called afterwards.
    /// </summary>
    public class OdaDatabase
    {
        // Dictionary of key=block name, value=block id
        private readonly Dictionary<string, OdDbObjectId> _blockDictionary = new Dictionary<string, OdDbObjectId>();
        /// <summary>
        /// Layer that every block reference is put on, the background raster included;
        /// UpdateLabelColor recolors it and SaveDrawingForUpload removes it together with all its
        /// entities.
        /// </summary>
        private readonly OdDbObjectId _cameraImagesLayerId;
        private readonly OdDbDatabase _db;
        private readonly ISerMapSettings _mapSettings;
        /// <summary>
        /// Text style given to every custom-text attribute created by AddBlockReference.
        /// </summary>
        private readonly OdDbObjectId _textStyleId;

        /// <summary>
        /// Both names are random GUIDs fixed once per process, so they cannot clash with a style or
        /// layer already in a loaded drawing, and they can be found again by exact name when the
        /// saved copy is stripped.
        /// </summary>
        private static readonly string TextStyleName = Guid.NewGuid().ToString();
        private static readonly string CameraImageLayerName = Guid.NewGuid().ToString();
        /// <summary>
        /// Tag shared by the attribute definition in each block and the attributes on references;
        /// matching on it is how the marker label is found to resize or re-show.
        /// </summary>
        private static readonly string CustomTextAttributeTag = "CustomTextAttribute";
        /// <summary>
        /// Icon cache shared by all instances; the PNG file names in it become the block keys.
        /// </summary>
        private static readonly string IconsTempDir = Path.Combine(Path.GetTempPath(), "Dranetia\\Maps\\Icons");
        /// <summary>
        /// Maps the caller's marker ids to the object ids of their block references; enumerating it
        /// yields those object ids.
        /// </summary>
        private readonly BlockReferenceMap _blockRefMap = new BlockReferenceMap();
        /// <summary>
        /// Reference of the background raster; unset until LoadRasterImage runs, and skipped when
        /// markers are rescaled because the background keeps scale 1.
        /// </summary>
        private OdDbObjectId _rasterBlockId;

        /// <summary>
        /// Runs once per process before first use. An icon whose file already exists is kept as
        /// found and not rewritten from the embedded bytes.
        /// </summary>
        static OdaDatabase()
        {
            // copy images to temp directory
            Dictionary<string, byte[]> images = IconUtil.GetIncludedIconResources(false);
            // Creates the whole folder path if missing and does nothing if it already exists.
            Directory.CreateDirectory(IconsTempDir);

            foreach (string key in images.Keys)
            {
                byte[] data = images[key];
                // Resource key plus .png, so InitializeImageDefinitions can recover the key with
                // GetFileNameWithoutExtension.
                string filePath = Path.Combine(IconsTempDir, key + ".png");
                if (!File.Exists(filePath))
                {
                    File.WriteAllBytes(filePath, data);
                }
            }
        }

        /// <summary>
        /// Setup order matters: the layer and text style must exist before any reference or
        /// attribute is created, and the icon blocks are added last so AddBlockReference can find
        /// them by key.
        /// </summary>
        public OdaDatabase(OdDbDatabase db, ISerMapSettings mapSettings)
        {
            _db = db;
            _mapSettings = mapSettings;

            // Turning the image frame off for the whole database keeps a border from being drawn
            // around each icon and around the background image.
            using (var rac = OdDbRasterVariables.openRasterVariables(db, OpenMode.kForWrite))
            {
                rac.setImageFrame(OdDbRasterVariables.FrameSettings.kImageFrameOff);
            }

            _cameraImagesLayerId = AddLayer(CameraImageLayerName, mapSettings.CameraNumberColor);
            // Arguments in order: text size 0, x scale 1, prior size 0.2, no obliquing, the
            // Verdana TrueType file, not a shape file, neither bold nor italic, then charset and
            // pitch-and-family values passed straight to setFont.
            _textStyleId = AddTextStyle(TextStyleName, 0.0, 1.0, 0.2, 0.0, @"VERDANA.TTF", false, "Verdana", false, false, 0, 34);

            // _db init 
            InitializeImageDefinitions();
        }

        /// <summary>
        /// Adds the file as a background block and places one reference to it at the origin with
        /// scale 1 and no label, returning its extents. Because a background block has its origin
        /// at 0,0, the image's lower-left corner lands on the drawing origin. The block key is
        /// fixed, and the new reference's id is kept in _rasterBlockId.
        /// </summary>
        internal Rect LoadRasterImage(string filePath)
        {
            const string rasterImageId = "TheRaster";
            using (var imageDictId = OdDbRasterImageDef.createImageDictionary(_db))
            using (var imageDict = (OdDbDictionary)imageDictId.safeOpenObject(OpenMode.kForWrite))
            {
                AddBlockDef(imageDict, rasterImageId, filePath, true);
                (var extents, _rasterBlockId) = AddBlockReference(rasterImageId, new Point(0, 0), rasterImageId, 0, null, true);
                return extents;
            }
        }

        /// <summary>
        /// Appends a new reference to blockKey's block in model space, records it in the map under
        /// blockReferenceId, and returns its best-fit extents with its object id. A missing key is
        /// logged and yields (Rect.Empty, null) without touching the database.
        /// </summary>
        public (Rect, OdDbObjectId) AddBlockReference(string blockReferenceId, Point location, string blockKey, double angle = 0.0, string customText = null, bool isBackgroundImage = false)
        {
            if (!_blockDictionary.ContainsKey(blockKey))
            {
                Log.Error("Block not found for key " + blockKey);
                return (Rect.Empty, null);
            }

            using (var modelSpace = (OdDbBlockTableRecord)_db.getModelSpaceId().safeOpenObject(OpenMode.kForWrite))
            using (var blkref = OdDbBlockReference.createObject())
            using (var position = new OdGePoint3d(location.X, location.Y, 0.0))
            {
                var markerSize = _mapSettings.MarkerSize;
                // Image is 40x40px, scale it to configured size
                var scale = isBackgroundImage ? 1 : (markerSize / 40);

                // Defaults are applied first, so the explicit block, scale, rotation, position,
                // visibility and layer calls below take precedence over them.
                blkref.setDatabaseDefaults(_db);

                // The reference is appended to model space before its block record, scale,
                // rotation and layer are set, so it is already database-resident when they are
                // applied.
                var blockId = modelSpace.appendOdDbEntity(blkref);
                _blockRefMap.AddOrUpdate(blockReferenceId, blockId);

                blkref.setBlockTableRecord(_blockDictionary[blockKey]);
                blkref.setScaleFactors(new OdGeScale3d(scale, scale, 1.0));
                blkref.setRotation(angle.DegreesToRadians());
                blkref.setPosition(position);
                blkref.setVisibility(Visibility.kVisible);
                blkref.setLayer(_cameraImagesLayerId);

                // Extents are taken before any attribute is appended, so they cover the scaled and
                // rotated icon but not its label.
                var extents = Rect.Empty;
                using (var extentsPoint3D = new OdGeExtents3d())
                {
                    blkref.geomExtentsBestFit(extentsPoint3D);
                    extents = ExtentsToRect(extentsPoint3D);
                }

                // Blank or whitespace-only text adds no attribute, so UpdateMarkerSettings and
                // UpdateBlockReference later find no label to adjust on that reference.
                if (!string.IsNullOrWhiteSpace(customText))
                {
                    using (var attributes = OdDbAttribute.createObject())
                    using (var movedown = new OdGeVector3d(0, 0.8 * markerSize, 0))
                    {
                        attributes.setTag(CustomTextAttributeTag);
                        attributes.setTextString(customText);
                        attributes.setTextStyle(_textStyleId);
                        attributes.setDatabaseDefaults(_db);
                        // Worked example: with MarkerSize 80 and the reference at (100, 50), the
                        // label is centered on (100, 114) and is 40 units high.
                        attributes.setAlignmentPoint(position + movedown);
                        attributes.setHeight(markerSize / 2);
                        attributes.setHorizontalMode(TextHorzMode.kTextCenter);
                        // Visibility is taken from ShowCameraNumbers at creation time only; later
                        // changes reach this label through UpdateMarkerSettings.
                        attributes.setVisibility(_mapSettings.ShowCameraNumbers ? Visibility.kVisible : Visibility.kInvisible);
                        blkref.appendAttribute(attributes);
                    }
                }

                return (extents, blockId);
            }
        }

        /// <summary>
        /// Re-keys an existing reference in the caller's id map; the database object itself is not
        /// changed.
        /// </summary>
        public void UpdateBlockReferenceId(string currentId, string newId)
        {
            _blockRefMap.UpdateBlockReferenceKey(currentId, newId);
        }

        /// <summary>
        /// Reapplies the current MarkerSize and ShowCameraNumbers to every tracked reference except
        /// the background. Scale becomes MarkerSize/40 in x and y, and each custom-text attribute
        /// is re-centered 0.8 x MarkerSize from the reference position with height MarkerSize/2.
        /// Reference position and rotation are left as they are, and attributes with other tags are
        /// skipped.
        /// </summary>
        public void UpdateMarkerSettings()
        {
            foreach (var blockId in _blockRefMap)
            {
                if (blockId == _rasterBlockId)
                    continue;

                using (var blkref = (OdDbBlockReference)blockId.safeOpenObject(OpenMode.kForWrite))
                using (var iter = blkref.attributeIterator())
                {
                    // Settings are read again for each reference inside the loop; they yield the
                    // same values for all of them.
                    var markerSize = _mapSettings.MarkerSize;
                    var scale = markerSize / 40;

                    using (var scaleGe = new OdGeScale3d(scale, scale, 1))
                    {
                        blkref.setScaleFactors(scaleGe);
                    }

                    iter.start();

                    while (!iter.done())
                    {
                        using (var attribute = (OdDbAttribute)iter.entity(OpenMode.kForWrite))
                        using (var position = blkref.position())
                        using (var movedown = new OdGeVector3d(0, 0.8 * markerSize, 0))
                        {
                            if (attribute.tag() == CustomTextAttributeTag)
                            {
                                attribute.setAlignmentPoint(position + movedown);
                                attribute.setHeight(markerSize / 2);
                                var visibility = _mapSettings.ShowCameraNumbers ? Visibility.kVisible : Visibility.kInvisible;
                                attribute.setVisibility(visibility);
                            }
                        }

                        // step must run for every attribute, matched or not, or the loop would
                        // never reach done.
                        iter.step();
                    }
                }
            }
        }

        /// <summary>
        /// The erase happens inside the using, while the reference is still open for write, and
        /// only then is its id dropped from the map.
        /// </summary>
        internal void RemoveBlockReference(string id)
        {
            using (var blkref = _blockRefMap.GetBlockRef(id, OpenMode.kForWrite))
            {
                blkref.erase();
                _blockRefMap.RemoveBlockReference(id);
            }
        }

        public List<Layer> GetLayers()
        {
            return new List<Layer>();
        }

        /// <summary>
        /// Finds the first layer whose name matches layer.Name, ignoring case under the current
        /// culture, and sets it both off and frozen when hidden, or both on and thawed when shown.
        /// No match changes nothing, and any exception is logged and swallowed, so the caller gets
        /// no signal either way.
        /// </summary>
        public void UpdateLayerVisibility(Layer layer)
        {
            try
            {
                using (var databaseLayerId = _db.getLayerTableId())
                using (var layerTable = (OdDbLayerTable)databaseLayerId.safeOpenObject(OpenMode.kForWrite))
                using (var iterator = layerTable.newIterator())
                {
                    iterator.start();

                    while (!iterator.done())
                    {
                        using (var layerTableRecord = (OdDbLayerTableRecord)iterator.getRecord(OpenMode.kForWrite))
                        {
                            if (layerTableRecord.getName().Equals(layer.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                layerTableRecord.setIsOff(!layer.IsVisible);
                                layerTableRecord.setIsFrozen(!layer.IsVisible);
                                break;
                            }
                        }

                        iterator.step();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error updating layer visibility", ex);
            }
        }

        /// <summary>
        /// Writes a copy of the drawing to a new DWG in the temp folder and returns its path; the
        /// live database keeps its markers. The copy loses the random text style, the camera layer
        /// with every model-space entity on it (all placed markers and the background), and every
        /// block in _blockDictionary. The work runs on the thread pool, and nothing here deletes
        /// the written file.
        /// </summary>
        public Task<string> SaveDrawingForUpload()
        {
            return Task.Run(() =>
            {
                // wblock copies the whole database into a new one, which is disposed once the file
                // is written.
                using (var db = _db.wblock())
                {
                    // Remove the style, so it doesn't exist when it's reloaded.
                    RemoveStyle(db, TextStyleName);
                    // Layers go before blocks, so the references to those blocks are already
                    // erased when the block records are removed.
                    RemoveLayers(db, new string[] { CameraImageLayerName });
                    RemoveBlocks(db, _blockDictionary.Keys.ToList());
                    // A fresh GUID file name keeps concurrent saves from overwriting each other.
                    string drawingPath =  Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.dwg");

                    db.writeFile(drawingPath, SaveType.kDwg, DwgVersion.kDHL_1024);
                    return drawingPath;
                }
            });
        }

        /// <summary>
        /// Moves an existing reference to newLocation, swaps its block to newBlockKey and sets its
        /// rotation, then re-centers its custom-text attribute and returns the new extents. Scale
        /// is left as it was. Unlike AddBlockReference, newBlockKey is not checked first: an
        /// unknown key makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public Rect UpdateBlockReference(string blockId, string newBlockKey, Point newLocation, double angle)
        {
            using (var blkref = _blockRefMap.GetBlockRef(blockId, OpenMode.kForWrite))
            using (var newPoint = new OdGePoint3d())
            using (var iter = blkref.attributeIterator())
            {
                var markerSize = _mapSettings.MarkerSize;

                blkref.setBlockTableRecord(_blockDictionary[newBlockKey]);

                newPoint.x = newLocation.X;
                newPoint.y = newLocation.Y;

                blkref.setPosition(newPoint);
                blkref.setRotation(angle.DegreesToRadians());

                iter.start();
                while (!iter.done())
                {
                    // The position is read back from the reference, so the label follows the new
                    // location set just above.
                    using (var attribute = (OdDbAttribute)iter.entity(OpenMode.kForWrite))
                    using (var position = blkref.position())
                    using (var movedown = new OdGeVector3d(0, 0.8 * markerSize, 0))
                    {
                        if (attribute.tag() == CustomTextAttributeTag)
                        {
                            attribute.setAlignmentPoint(position + movedown);
                            attribute.setHeight(markerSize / 2);
                            var visibility = _mapSettings.ShowCameraNumbers ? Visibility.kVisible : Visibility.kInvisible;
                            attribute.setVisibility(visibility);
                        }
                    }

                    iter.step();
                }

                using (var extentsPoint3D = new OdGeExtents3d())
                {
                    blkref.geomExtentsBestFit(extentsPoint3D);
                    return ExtentsToRect(extentsPoint3D);
                }
            }
        }

        /// <summary>
        /// Only the reference's own visibility flag changes; the visibility flags on its attributes
        /// stay as they were set.
        /// </summary>
        public void SetBlockReferenceVisibility(string blockId, bool isVisible)
        {
            using (var blkref = _blockRefMap.GetBlockRef(blockId, OpenMode.kForWrite))
            {
                blkref.setVisibility(isVisible ? Visibility.kVisible : Visibility.kInvisible);
            }
        }

        /// <summary>
        /// Releases every cached block id, the reference map and the layer and style ids. It then
        /// queues disposal of the database on the thread pool with Task.Run, after the ids that
        /// belong to it, so this call does not wait for that work.
        /// </summary>
        public void Dispose()
        {
            foreach (var blockId in _blockDictionary.Values)
            {
                blockId.Dispose();
            }

            _blockRefMap.Dispose();
            _cameraImagesLayerId.Dispose();
            _textStyleId.Dispose();
            Task.Run(() =>
            {
                _db.Dispose();
                return;
            }).RunAsync();
        }

        /// <summary>
        ///     Add a text style to the database.
        /// </summary>
        /// <param name="styleName">Name of the new text style.</param>
        /// <param name="textSize">Text size for the new text style.</param>
        /// <param name="xScale">x Scale for the new text style.</param>
        /// <param name="priorSize">Prior size for the new text style.</param>
        /// <param name="obliquing">Obliqueness angle for the new text style.</param>
        /// <param name="fileName">File name for the new text style.</param>
        /// <param name="isShapeFile">Is the file name a shape file.</param>
        /// <param name="ttFaceName">TrueType font name for the new text style.</param>
        /// <param name="bold">Is TrueType font bold.</param>
        /// <param name="italic">Is TrueType font italic.</param>
        /// <param name="charset">TrueType font charset option.</param>
        /// <param name="pitchAndFamily">TrueType font pitch and family option.</param>
        /// <returns>TextStyleTableRecord Object ID of newly added text style.</returns>
        private OdDbObjectId AddTextStyle(string styleName,
            double textSize,
            double xScale,
            double priorSize,
            double obliquing,
            string fileName,
            bool isShapeFile,
            string ttFaceName,
            bool bold,
            bool italic,
            int charset,
            int pitchAndFamily)
        {
            // Every setter below runs while the new record is still open within this using block,
            // so they take effect even though the record was added to the table first.
            using (var textStyleTableId = _db.getTextStyleTableId())
            using (var textStyleTable = (OdDbTextStyleTable)textStyleTableId.safeOpenObject(OpenMode.kForWrite))
            using (var textStyleTableRecord = OdDbTextStyleTableRecord.createObject())
            {
                textStyleTableRecord.setName(styleName);
                textStyleTableRecord.setIsShapeFile(isShapeFile);

                var newTextStyleId = textStyleTable.add(textStyleTableRecord);
                textStyleTableRecord.setTextSize(textSize);
                textStyleTableRecord.setXScale(xScale);
                textStyleTableRecord.setPriorSize(priorSize);
                textStyleTableRecord.setObliquingAngle(obliquing);

                textStyleTableRecord.setFileName(fileName);
                if (isShapeFile)
                {
                    // If the font ID symbol is a shape file, setPriorSize must be set to 22.45
                    textStyleTableRecord.setPriorSize(22.45);
                }

                if (ttFaceName != "")
                {
                    textStyleTableRecord.setFont(ttFaceName, bold, italic, charset, pitchAndFamily);
                }

                return newTextStyleId;
            }
        }

        /// <summary>
        /// Creates a layer with the given packed color, switched off unless isVisible is true, and
        /// returns its id. Only the red, green and blue parts from UnpackABGR are used, so alpha is
        /// dropped.
        /// </summary>
        private OdDbObjectId AddLayer(string name, uint color, bool isVisible = true)
        {
            using (var layerTableId = _db.getLayerTableId())
            using (var layerTable = (OdDbLayerTable)layerTableId.safeOpenObject(OpenMode.kForWrite))
            using (var lineType = _db.getLinetypeTableId())
            using (var linetypeTable = (OdDbLinetypeTable)lineType.safeOpenObject())
            using (var layerTableRecord = OdDbLayerTableRecord.createObject())
            using (var cmColor = new OdCmColor())
            {
                layerTableRecord.setName(name);
                var rep = color.UnpackABGR();
                cmColor.setRGB(rep.R, rep.G, rep.B);
                layerTableRecord.setColor(cmColor);
                layerTableRecord.setIsOff(!isVisible);

                return layerTable.add(layerTableRecord);
            }
        }

        /// <summary>
        /// Recolors the camera layer that holds every reference, unpacking the color the same way
        /// AddLayer does.
        /// </summary>
        public void UpdateLabelColor(uint color)
        {
            using (var layerTableRecord = (OdDbLayerTableRecord)_cameraImagesLayerId.safeOpenObject(OpenMode.kForWrite))
            using (var cmColor = new OdCmColor())
            {
                var rep = color.UnpackABGR();
                cmColor.setRGB(rep.R, rep.G, rep.B);
                layerTableRecord.setColor(cmColor);
            }
        }

        /// <summary>
        ///     Add a raster image definition to the database.
        /// </summary>
        /// <param name="imageDict">Image dictionary object.</param>
        /// <param name="imageName">Name of the image definition.</param>
        /// <param name="fileLocation">Location of the image file on the disk.</param>
        /// <returns>Size of the image in drawing units.</returns>
        private Size AddImageDef(OdDbDictionary imageDict, string imageName, string fileLocation)
        {
            // setAt stores the new definition in the image dictionary under imageName; the id it
            // returns is disposed here, and AddBlockDef looks it up again by name.
            using (var pImageDef = OdDbRasterImageDef.createObject())
            using (imageDict.setAt(imageName, pImageDef))
            {
                pImageDef.setSourceFileName(fileLocation);
                pImageDef.image().Dispose();

                using (var size = pImageDef.size())
                {
                    return new Size(size.x, size.y);
                }
            }
        }

        /// <summary>
        ///     Add a block definition with an image entity to the database.
        /// </summary>
        /// <param name="imageDict">Image dictionary object.</param>
        /// <param name="name">Name of the block and the image definition.</param>
        /// <param name="imagePath">Location of the image file on disk.</param>
        private void AddBlockDef(OdDbDictionary imageDict, string name, string imagePath, bool isBackgroundImage = false)
        {
            // The image definition is registered first because its size sets both the block origin
            // and the image entity's extent.
            var sizeInFile = AddImageDef(imageDict, name, imagePath);

            using (var blockId = _db.getBlockTableId())
            using (var blkTable = (OdDbBlockTable)blockId.safeOpenObject(OpenMode.kForWrite))
            using (var blkTableRec = OdDbBlockTableRecord.createObject())
            {
                blkTableRec.setName(name);
                var _blkTableRecId = blkTable.add(blkTableRec);
                // Dictionary.Add throws on a name already present, so each key can be defined once
                // per instance; by then the table record has already been added.
                _blockDictionary.Add(name, _blkTableRecId);

                // Icons use their center as the block origin, so a reference's position is the
                // icon's center and rotation turns about it. Example: a 40 by 40 image gets origin
                // (20, 20), and a reference at (100, 50) with scale 1 covers (80, 30) to (120,
                // 70). The background uses 0,0, so its lower-left corner sits on the insertion
                // point.
                using (var origin = isBackgroundImage ? new OdGePoint3d(0.0, 0.0, 0.0) : new OdGePoint3d(sizeInFile.Width / 2, sizeInFile.Height / 2, 0.0))
                {
                    blkTableRec.setOrigin(origin);
                }

                using (var entityIn = new OdGePoint3d(0.0, 0.0, 0.0))
                using (var pImageEnt = OdDbRasterImage.createObject())
                using (var imageId = imageDict.getAt(name))
                using (var uPoint = new OdGeVector3d(sizeInFile.Width, 0.0, 0.0))
                using (var vPoint = new OdGeVector3d(0.0, sizeInFile.Height, 0.0))
                {
                    pImageEnt.setDatabaseDefaults(_db);
                    pImageEnt.setImageDefId(imageId);
                    
                    // The image spans from (0,0) along u and v by the width and height that
                    // AddImageDef reported.
                    pImageEnt.setOrientation(entityIn, uPoint, vPoint);

                    // These values must be set to true to display a raster image.
                    pImageEnt.setDisplayOpt(OdDbRasterImage.ImageDisplayOpt.kShow, true);
                    pImageEnt.setDisplayOpt(OdDbRasterImage.ImageDisplayOpt.kShowUnAligned, true);
                    pImageEnt.setDisplayOpt(OdDbRasterImage.ImageDisplayOpt.kTransparent, true);

                    // Append the entity to the block table record.
                    blkTableRec.appendOdDbEntity(pImageEnt).Dispose();
                }

                // Text prompt
                using (var pAttDef = OdDbAttributeDefinition.createObject())
                {
                    // Each block carries one attribute definition with the shared tag.
                    // AddBlockReference builds its attributes directly and sets their height
                    // itself instead of copying these values.
                    pAttDef.setDatabaseDefaults(_db);
                    blkTableRec.appendOdDbEntity(pAttDef).Dispose();

                    pAttDef.setPrompt("Enter Marker Text: ");
                    pAttDef.setTag(CustomTextAttributeTag);
                    pAttDef.setHorizontalMode(TextHorzMode.kTextCenter);
                    pAttDef.setHeight(0.5);
                    pAttDef.setInvisible(false);
                }
            }
        }

        /// <summary>
        ///     Initializes the image dictionary with a block definition for each predefined icon.
        /// </summary>
        private void InitializeImageDefinitions()
        {
            using (var imageDictId = OdDbRasterImageDef.createImageDictionary(_db))
            using (var imageDict = (OdDbDictionary)imageDictId.safeOpenObject(OpenMode.kForWrite))
            {
                // Add all the predefined icons
                foreach (var file in Directory.GetFiles(IconsTempDir, "*.png"))
                {
                    var name = Path.GetFileNameWithoutExtension(file);
                    AddBlockDef(imageDict, name, file);
                }
            }
        }

        /// <summary>
        /// Drops z and builds a Rect from the min and max corners; WPF's two-point Rect constructor
        /// orders the corners itself. For example, min (80, 30) and max (120, 70) give X 80, Y 30,
        /// width 40, height 40.
        /// </summary>
        private static Rect ExtentsToRect(OdGeExtents3d extents)
        {
            using (var min = extents.minPoint())
            using (var max = extents.maxPoint())
            {
                var x = new Point(min.x, min.y);
                var y = new Point(max.x, max.y);

                return new Rect(x, y);
            }
        }

        /// <summary>
        /// Works on the database passed in, not on _db, and a null list does nothing. Model-space
        /// entities on any listed layer are erased first, then the layer records are switched off,
        /// frozen and erased. Names are matched exactly, with case, unlike in
        /// UpdateLayerVisibility.
        /// </summary>
        private void RemoveLayers(OdDbDatabase db, IEnumerable<string> layerNames)
        {
            if (layerNames == null)
            {
                return;
            }

            var layerStrings = new List<string>(layerNames);

            // Remove entities that use the layers we're going to remove.
            using (var databaseModelSpaceId = db.getModelSpaceId())
            using (var modelSpace = (OdDbBlockTableRecord)databaseModelSpaceId.safeOpenObject(OpenMode.kForWrite))
            using (var modelSpaceIterator = modelSpace.newIterator(true, true))
            {
                modelSpaceIterator.start();
                while (!modelSpaceIterator.done())
                {
                    // Objects that are not entities come back null from the as cast and are
                    // skipped.
                    using (var entity = modelSpaceIterator.objectId().safeOpenObject(OpenMode.kForWrite) as OdDbEntity)
                    {
                        if (entity != null)
                        {
                            if (layerStrings.Contains(entity.layer()))
                            {
                                entity.erase(true);
                            }
                        }
                    }

                    modelSpaceIterator.step();
                }
            }
            // Remove the layers.
            using (var DatabaseLayerTableId = db.getLayerTableId())
            using (var layerTable = (OdDbLayerTable)DatabaseLayerTableId.safeOpenObject(OpenMode.kForWrite))
            using (var layerIterator = layerTable.newIterator())
            {
                layerIterator.start();
                while (!layerIterator.done())
                {
                    using (var layerTableRecord = (OdDbLayerTableRecord)layerIterator.getRecord(OpenMode.kForWrite))
                    {
                        var layerName = layerTableRecord.getName();

                        if (layerStrings.Contains(layerName))
                        {
                            layerTableRecord.setIsOff(true);
                            layerTableRecord.setIsFrozen(true);
                            layerTableRecord.erase(true);
                        }
                    }

                    layerIterator.step();
                }
            }
        }

        /// <summary>
        /// Erases every block record in the given database whose name is in the list, matched
        /// exactly; a null list does nothing. SaveDrawingForUpload calls it only after RemoveLayers
        /// has erased the referencing entities.
        /// </summary>
        private void RemoveBlocks(OdDbDatabase db, IEnumerable<string> blockNames)
        {
            if (blockNames == null)
            {
                return;
            }

            var blockNameList = new List<string>(blockNames);

            // Remove the blocks.
            using (var databaseBlockTable = db.getBlockTableId())
            using (var blockTable = (OdDbBlockTable)databaseBlockTable.safeOpenObject(OpenMode.kForWrite))
            using (var blockTableIterator = blockTable.newIterator())
            {
                blockTableIterator.start();
                while (!blockTableIterator.done())
                {
                    using (var blockTableRecord = (OdDbBlockTableRecord)blockTableIterator.getRecord(OpenMode.kForWrite))
                    {
                        var blockName = blockTableRecord.getName();

                        if (blockNameList.Contains(blockName))
                        {
                            blockTableRecord.erase(true);
                        }
                    }

                    blockTableIterator.step();
                }
            }
        }

        /// <summary>
        /// Erases the first text style whose name equals styleName exactly, then stops; a missing
        /// name leaves the table unchanged.
        /// </summary>
        private void RemoveStyle(OdDbDatabase db, string styleName)
        {
            using (var textStyleTableId = db.getTextStyleTableId())
            using (var textStyleTable = (OdDbTextStyleTable)textStyleTableId.safeOpenObject(OpenMode.kForWrite))
            using (var textStyleIterator = textStyleTable.newIterator())
            {
                textStyleIterator.start();
                while (!textStyleIterator.done())
                {
                    using (var textStyleTableRecord = (OdDbTextStyleTableRecord)textStyleIterator.getRecord(OpenMode.kForWrite))
                    {
                        if (textStyleTableRecord.getName() == styleName)
                        {
                            textStyleTableRecord.erase(true);
                            break;
                        }
                    }

                    textStyleIterator.step();
                }
            }
        }

        /// <summary>
        /// Takes a reference the caller has already opened and returns the text of the first
        /// attribute whose tag equals attributeName, ignoring case under the current culture. Null
        /// entries are skipped. With no match, value is null and the result is false.
        /// </summary>
        public bool TryGetAttributeValue(OdDbBlockReference blockRef, string attributeName, out string value)
        {
            using (var attributeIterator = blockRef.attributeIterator())
            {
                attributeIterator.start();

                while (!attributeIterator.done())
                {
                    using (var attribute = (OdDbAttribute)attributeIterator.entity())
                    {
                        if (attribute != null && attribute.tag().Equals(attributeName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            value = attribute.textString();
                            return true;
                        }
                    }

                    attributeIterator.step();
                }

                value = null;
                return false;
            }
        }
    }
}
