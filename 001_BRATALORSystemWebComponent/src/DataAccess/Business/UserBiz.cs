/*
 * Filters a channel TreeView against the session's allowed-channel list. Each direct child of the
 * first root node is removed when its trimmed value is not in that list; the removals are gathered
 * first and applied afterwards.
 */
using System;
using System.Collections.Generic;
using BRATALOR.SystemWebComponent.DataAccess;
using BRATALOR.SystemBase;
using System.Collections;
using System.Web.UI.WebControls;

namespace BRATALOR.SystemWebComponent.DataAccess.Business
{
	public class UserBiz
	{
		public static void SetChannelAccessbility(TreeView mChnlTree,WebSessionState mUserSession)
		{
			string ALLOWED_CHANNEL = mUserSession.ExtSessionData["ALLOWED_CHANNEL"].ToString();
			TreeNode root = mChnlTree.Nodes[0];
			string[] ALLOWED_CHANNEL_LIST = ALLOWED_CHANNEL.Split(";".ToCharArray());
			IList allowedChannelCodes = new System.Collections.ArrayList(ALLOWED_CHANNEL_LIST);
			ArrayList toRemoveNodes = new ArrayList();
			foreach (TreeNode child in root.ChildNodes)
			{
				string childChannelCode = child.Value.Trim();
				if (!allowedChannelCodes.Contains(childChannelCode))
				{
					toRemoveNodes.Add(child);
				}
			}
			// Removal waits until the first loop has finished, so ChildNodes is never changed
			// while it is being enumerated.
			foreach (TreeNode child in toRemoveNodes)
				root.ChildNodes.Remove(child);
		}

	}
}
