/*
 * Wraps a saved workspace so it can be listed among saved view definitions, and loads the current
 * user's stored workspaces. The second constructor copies name, owner, id, icon visibility and the
 * live workspace object from a WorkspaceDefinitionModel, which is then kept for the tooltip.
 * GetWorkspaceDataObjects reads the user's data objects of the workspace type and parses each one
 * that has data into a workspace.
 */
namespace Dranetia.Phoenix.UI.Prime.Salvo.Models
{
    using Dranetia.Phoenix.Common.Logging;
    using Dranetia.Phoenix.Common.Resources;
    using Dranetia.Phoenix.UI.Tab;
    using Dranetia.Serenity.Interfaces;
    using Dranetia.Serenity.Interfaces.Custom;
    using Dranetia.Serenity.Resources.Custom;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class SavedWorkspaceDefinitionModel : SavedViewDefinitionModel
    {
        /// <summary>
        /// Backing field for Workspace; changes go through the setter so bindings are notified.
        /// </summary>
        private ISerWorkspace _Workspace;

        public SavedWorkspaceDefinitionModel() 
        {
            // Workspaces are never sequences; both constructors set this explicitly.
            this.IsSequence = false;
        }

        /// <summary>
        /// The argument must not be null because its members are read straight away. Owner display
        /// text comes from OwnerNameOrFriendlyName rather than a single field.
        /// </summary>
        public SavedWorkspaceDefinitionModel(WorkspaceDefinitionModel workspaceDefinition)
        {
            this.WorkspaceDefinition = workspaceDefinition;
            this.Name                = workspaceDefinition.Name;
            this.Owner               = workspaceDefinition.Owner;
            this.OwnerFriendlyName   = workspaceDefinition.OwnerNameOrFriendlyName();
            this.Workspace           = workspaceDefinition.SerWorkspace;
            this.Id                  = workspaceDefinition.Id;
            this.IsUserIconVisible   = workspaceDefinition.IsUserIconVisible;
            this.IsSequence          = false;
        }

        public override string ViewTypeGroupHeaderName => PhoenixStrings.ScreenArrangerWorkspacesTitle;

        public ISerWorkspace Workspace 
        {
            get 
            {
                return this._Workspace;
            }

            set
            {
                // Interface operands compare by reference, so assigning the same instance again
                // raises no notification.
                if (this._Workspace != value)
                {
                    this._Workspace = value;
                    this.RaisePropertyChanged(() => this.Workspace);
                }
            }
        }

        /// <summary>
        /// Stays null after the parameterless constructor, which is why Tooltip uses a
        /// null-conditional read.
        /// </summary>
        public WorkspaceDefinitionModel WorkspaceDefinition { get; private set; }

        public override bool IsCollaborativeView => false;

        public override string Tooltip => this.WorkspaceDefinition?.Tooltip;

        /// <summary>
        /// Each failure is caught and logged at debug level. The caller then gets whatever was
        /// parsed before the failure, or an empty list, and never an exception.
        /// </summary>
        public async Task<IList<ISerWorkspace>> GetWorkspaceDataObjects(ISerUser serUser, ISerSystem serSystem) 
        {
            IList<ISerWorkspace> resultados = new List<ISerWorkspace>();
            try 
            { 
                // The second argument is passed as false.
                var dataObjects = await serUser.GetSerDataObjectsAsync("com.dranetia.oc.workspace", false);
                if (dataObjects != null)
                {
                    if (dataObjects.Items.Count > 0) 
                    {
                        foreach (var dataObject in dataObjects.Items) 
                        {
                             // Items without data are skipped rather than parsed, so the result
                             // can hold fewer entries than the fetched list.
                             if (dataObject.Data != null) 
                             {
                                 var workspace = SerWorkspace.ParseDataObject(dataObject);
                                 resultados.Add(workspace);
                             }
                        }
                    }
                }
            }
            catch (Exception error) 
            {
                Log.DebugException(error);
            }

            return resultados;
        }
    }
}
