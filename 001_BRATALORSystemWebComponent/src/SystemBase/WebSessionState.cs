/*
 * Per-user session state whose extension data lives in a SortedList, ordered by its keys.
 */
using System.Collections;

namespace BRATALOR.SystemBase
{
    /// <summary>
    /// 用户会话状态，ExtSessionData保存扩展的会话数据
    /// </summary>
    public class WebSessionState
    {
        /// <summary>
        /// Starts empty for each instance, but the setter can replace it, even with null.
        /// </summary>
        private SortedList _ExtSessionData = new SortedList();

        public SortedList ExtSessionData
        {
            get { return _ExtSessionData; }
            set { _ExtSessionData = value; }
        }
    }
}
