/*
 * Moves entities through the clipboard as XML, and checks an entity in or out against the account
 * state using upload and download dialogs. Copy keeps the markup set of the first copied entity in
 * static state, and Paste later reads referenced resources from that set. Paste gives every pasted
 * item a fresh id. Check-in and check-out both refresh the account state first. They disable the
 * application menu for their whole run and re-enable it in a finally block, even if a dialog
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Solratra;
using MelbeNix;

namespace RalviRo
{
    public static class EntityHelper
    {
        /// <summary>
        /// Set only by Copy. It is null until something is copied, or when the first copied
        /// entity's context is not a MarkupSet.
        /// </summary>
        private static MarkupSet m_lastCopyMarkupSet = null;
        public static MarkupSet LastCopyMarkupSet
        {
            get { return m_lastCopyMarkupSet; }
            private set { m_lastCopyMarkupSet = value; }
        }
        /// <summary>
        /// Does nothing for an empty array. A single entity is written as its own XML, while
        /// several are wrapped in a NodeList first, so Paste has to accept both shapes.
        /// </summary>
        public static void Copy(params Entity[] entities)
        {
            if (entities.Length > 0)
            {
                if (entities.Length == 1)
                {
                    Clipboard.SetText(entities[0].ToXml());
                }
                else
                {
                    NodeList nl = new NodeList();
                    nl.AddRange(entities);
                    Clipboard.SetText(NodeList.ToXml(nl));
                }
                // Only the first entity's context is recorded, even when several entities are
                // copied.
                LastCopyMarkupSet = entities[0].Context as MarkupSet;
            }
        }
        /// <summary>
        /// Returns the pasted entities. Through resources it also returns the data of referenced
        /// resources that the last-copied markup set holds. Both arrays are empty when the
        /// clipboard holds neither form.
        /// </summary>
        public static Entity[] Paste(out DataBlock[] resources)
        {
            string text = Clipboard.GetText();
            List<Entity> l = new List<Entity>();

            Entity e;
            // Parsing is tried as a single entity first. A throw, or a result that is not an
            // Entity, falls through to the list form.
            try
            {
                e = ElementSerializer.Instance.Parse(text) as Entity;
            }
            catch
            {
                e = null;
            }

            NodeList n;
            if (e != null)
            {
                l.Add(e);
            }
            else
            {
                n = NodeList.TryParse(text);
                if (n != null)
                {
                    // Nodes in the list that are not entities are dropped.
                    foreach (Entity ent in n.OfType<Entity>())
                    {
                        l.Add(ent);
                    }
                }
            }

            List<DataBlock> datas = new List<DataBlock>();
            //If the paste was successful
            if (l.Count > 0)
            {
                //Generate new Ids
                foreach (Item i in l.SelectMany(ent => ent.DescendantsAndSelf.OfType<Item>()))
                {
                    // Every item in each pasted tree, nested ones included, gets a new id so that
                    // the paste does not share ids with the copied originals.
                    i.Id = Entity.GenerateId();
                }
                //Copy the resources
                if (LastCopyMarkupSet != null)
                {
                    // Distinct stops a resource that several pasted entities share from being
                    // added twice.
                    foreach (string id in l.SelectMany(ent => ent.GetReferencedResourceIds()).Distinct())
                    {
                        // A resource that fails to read is skipped, and the remaining ones are
                        // still collected.
                        try
                        {
                            if (((IResourceProvider)LastCopyMarkupSet).ContainsResource(id))
                            {
                                string cType = ((IResourceProvider)LastCopyMarkupSet).GetContentType(id);
                                byte[] data = ((IResourceProvider)LastCopyMarkupSet).GetResource(id);
                                datas.Add(new DataBlock(cType, data));
                            }
                        }
                        catch {}
                    }
                }
            }

            resources = datas.ToArray();
            return l.ToArray();
        }

        /// <summary>
        /// Returns true once the entity upload dialog is accepted. Returns false if the state
        /// refresh fails or that dialog is declined.
        /// </summary>
        public static bool CheckInEntity(string stateId, Entity entity)
        {
            try
            {
                App.CurrentApp.IsMenuEnabled = false;

                if (AccountManager.UpdateState() == false)
                {
                    MessageBox.Show("Check-in failed! (State could not be updated)");
                    return false;
                }

                var entityState = AccountManager.Instance.AccountState.GetEntityState(stateId);
                var items = new List<UploadItem>();
                items.Add(new EntityUploadItem(entity, stateId));
                var dialog = new UploadDialog(items);
                if (dialog.ShowDialog() == true)
                {
                    items.Clear();
                    // Only resources that have no state in the account yet are uploaded, in a
                    // second dialog shown after the entity upload. The outcome of that second
                    // dialog does not change the return value.
                    var rids = entity.GetReferencedResourceIds().Where(rid => !AccountManager.Instance.AccountState.ContainsResourceState(rid)).ToArray();
                    if (rids.Length > 0)
                    {
                        foreach (var rid in rids)
                        {
                            items.Add(new ResourceUploadItem(rid, entity.Context as IResourceProvider));
                        }
                        dialog = new UploadDialog(items);
                        dialog.ShowDialog();
                    }
                    App.CurrentApp.ShowBalloonTip("Entity checked in!", "Entity has been checked in successfuly! (#" + entity.Revision + ")");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                App.CurrentApp.IsMenuEnabled = true;
            }
        }
        /// <summary>
        /// Downloads the entity for state, plus the referenced resources that are not in resToSkip
        /// and that the account state knows. It returns null, with resources null, on a failed
        /// refresh, a declined dialog, or data that does not deserialize to an Entity.
        /// </summary>
        public static Entity CheckOutEntity(EntityState state, string[] resToSkip, out DataBlock[] resources)
        {
            try
            {
                App.CurrentApp.IsMenuEnabled = false;

                if (AccountManager.UpdateState() == false)
                {
                    MessageBox.Show("Check-out failed! (State could not be updated)");
                    resources = null;
                    return null;
                }
                
                var items = new List<DownloadItem>();
                items.Add(new EntityDownloadItem(state));
                var dialog = new DownloadDialog(items);
                if (dialog.ShowDialog() == true)
                {
                    items.Clear();
                    // The first dialog held a single item, so the first downloaded block is the
                    // entity.
                    var entity = ElementSerializer.Instance.FromByteArray(dialog.Downloaded[0].Data) as Entity;
                    if (entity != null)
                    {
                        var rids = entity.GetReferencedResourceIds().ToArray();
                        foreach (var rid in rids)
                        {
                            // resToSkip is read for each referenced id, so it must not be null
                            // when the entity references resources.
                            if (!resToSkip.Contains(rid))
                            {
                                if (AccountManager.Instance.AccountState.ContainsResourceState(rid))
                                {
                                    var resState = AccountManager.Instance.AccountState.GetResourceState(rid);
                                    items.Add(new ResourceDownloadItem(resState));
                                }
                            }
                        }
                        if (items.Count > 0)
                        {
                            dialog = new DownloadDialog(items);
                            dialog.ShowDialog();
                            // resources is null rather than empty when no resource needs
                            // downloading.
                            resources = dialog.Downloaded.ToArray();
                        }
                        else
                        {
                            resources = null;
                        }
                        App.CurrentApp.ShowBalloonTip("Entity checked out!", "Entity has been checked out successfuly! (#" + entity.Revision + ")");
                        return entity;
                    }
                    else
                    {
                        resources = null;
                        return null;
                    }
                }
                else
                {
                    resources = null;
                    return null;
                }
            }
            finally
            {
                App.CurrentApp.IsMenuEnabled = true;
            }
        }
    }
}
