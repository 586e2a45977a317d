/*
 * Binds a list of data records to a pool of item components cloned from a template child under a
 * grid. A list takes its records through RefreshData, grows its item pool until it is at least as
 * long as the data, then fills and shows the first items in order and hides the rest. Each item
 * stores its record and runs ResetUI before RefreshUI. Items are never destroyed here, so the pool
 * only grows. While enabled, a list listens for a user-change event and, when its records carry
 * players, swaps in the new player and refreshes.
 */
namespace Ha
{
    /// <summary>
    /// Record that carries a player; a list whose first record is of this type reacts to the
    /// user-change event.
    /// </summary>
    public class TDataUser : TDataBase
    {
        public Player player;
    }

    public class TDataBase
    {
    }

    public class TItemBase<TData> : Entity where TData : TDataBase
    {
        public TData data;

        /// <summary>
        /// Reset runs before refresh so a reused item can drop state left by its previous record
        /// before the new one is drawn.
        /// </summary>
        public void RefreshData(TData data)
        {
            this.data = data;

            this.ResetUI();
            this.RefreshUI();
        }

        protected virtual void ResetUI()
        {

        }

        protected virtual void RefreshUI()
        {
        }
    }

    public class TListBase<TData, TItem> : Entity where TData : TDataBase where TItem : TItemBase<TData>
    {
        protected UnityEngine.UI.ScrollRect scrollRect;
        protected UnityEngine.GameObject listRoot;
        protected UnityEngine.GameObject listPrefab;

        /// <summary>
        /// When true, every RefreshItem scrolls the ScrollRect to normalized (1, 1), the right and
        /// top end.
        /// </summary>
        public bool resetPos;

        protected System.Collections.Generic.List<TData> dataList = new System.Collections.Generic.List<TData>();
        public System.Collections.Generic.List<TData> DataList => this.dataList;

        protected System.Collections.Generic.List<TItem> itemList = new System.Collections.Generic.List<TItem>();
        public System.Collections.Generic.List<TItem> ItemList => this.itemList;

        protected override void Awake()
        {
            base.Awake();

            // References are looked up here so they exist before the first refresh; CreateItem
            // repeats the lookup, which only fills fields still null.
            this.InitObject();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribed on enable and removed on disable, so hidden lists are not refreshed by
            // user changes.
            EventMgr.Ins.On("UserChanged", this.EventUserChanged);
        }

        protected override void OnDisable()

        {
            base.OnDisable();

            EventMgr.Ins.Off("UserChanged", this.EventUserChanged);
        }

        /// <summary>
        /// Only the first record's type is checked; args[0] is read as the changed Player, the
        /// first record with the same userId gets the new player, and the whole list is refreshed
        /// even when no record matched.
        /// </summary>
        protected virtual void EventUserChanged(object[] args)
        {
            if (this.dataList == null || this.dataList.Count == 0) return;
            if (!(this.dataList[0] is TDataUser)) return;

            var player = args[0] as Player;
            for (int i = 0; i < this.dataList.Count; i++)
            {
                var data = this.dataList[i] as TDataUser;
                if (data.player.user.userId == player.user.userId)
                {
                    data.player = player;
                    break;
                }
            }

            this.RefreshData(this.dataList);
        }

        public void RefreshData(System.Collections.Generic.List<TData> dataList)
        {
            // The caller's list is kept by reference, not copied into the existing one.
            this.dataList = dataList;
            this.RefreshUI();
        }

        protected virtual void RefreshUI()
        {
            this.CreateItem();
            this.RefreshItem();
        }

        protected void CreateItem()
        {
            this.InitObject();

            // With 5 records and 3 items, 2 items are created; with 2 records and 3 items the
            // count is -1, the loop does not run, and the extra item is hidden later.
            var needNewItem = this.dataList.Count - this.itemList.Count;
            for (int i = 0; i < needNewItem; i++)
            {
                var newGo = Asset.Instantiate(this.listPrefab, this.listRoot.transform, false);
                var newItem = newGo.GetComponent<TItem>();
                // New items start hidden; RefreshItem decides which ones are shown.
                newItem.Show(false);
                this.itemList.Add(newItem);
            }
        }

        protected void RefreshItem()
        {
            for (int i = 0; i < this.itemList.Count; i++)
            {
                var item = this.itemList[i];

                // Item i shows record i: with 3 records and 5 items, items 3 and 4 are hidden but
                // kept for reuse.
                var havaData = i < this.dataList.Count;
                item.Show(havaData);

                if (havaData)
                {
                    var data = this.dataList[i];
                    item.RefreshData(data);
                }
            }

            if (this.scrollRect != null && this.resetPos)
            {
                this.scrollRect.normalizedPosition = new UnityEngine.Vector2(1, 1);
            }
        }

        /// <summary>
        /// Finds the ScrollRect on this object, else in its children; the list root is the first
        /// GridLayoutGroup in the children, and the template is that root's first child,
        /// deactivated so it does not appear as an entry.
        /// </summary>
        private void InitObject()
        {
            if (this.scrollRect == null)
            {
                this.scrollRect = this.GetComponent<UnityEngine.UI.ScrollRect>();
            }

            if (this.scrollRect == null)
            {
                this.scrollRect = this.GetComponentInChildren<UnityEngine.UI.ScrollRect>();
            }

            if (this.listRoot == null)
            {
                this.listRoot = this.gameObject.GetComponentInChildren<UnityEngine.UI.GridLayoutGroup>().gameObject;
            }

            if (this.listPrefab == null)
            {
                this.listPrefab = this.listRoot.transform.GetChild(0).gameObject;
            }

            this.listPrefab.SetActive(false);
        }
    }
}
