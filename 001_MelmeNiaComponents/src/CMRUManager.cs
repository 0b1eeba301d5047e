/*
 * Keeps an ordered list of strings, most recent first, that never grows past the count given to
 * the constructor. SetItems replaces the list, ActivateItem adds an item or moves it to the front,
 * and RemoveItem drops it. Each change raises the items-changed event with the internal list
 * itself, and GetItems returns that same list, so anyone holding it sees later changes.
 * ActivateItem raises no event when the item is already first, and RemoveItem raises none when the
 * item is absent.
 */
using System;
using System.Collections.Generic;

namespace MelmeNia.Components
{
    public class CMRUManager
    {
        public delegate void DItemsChanged(List<string> i_liItems);



        private int m_nMaxItemsCount;

        private DItemsChanged m_evItemsChanged;

        private List<string> m_liUsingList = new List<string>();



        public CMRUManager(int i_nMaxItemsCount)
        {
            m_nMaxItemsCount = i_nMaxItemsCount;
        }

        public event DItemsChanged p_evItemsChanged
        {
            add { m_evItemsChanged += value; }
            remove { m_evItemsChanged -= value; }
        }

        public int p_nMaxItemsCount
        {
            get { return m_nMaxItemsCount; }
        }



        public void SetItems(List<string> i_liItems)
        {
            _SetItems(i_liItems);
        }

        public List<string> GetItems()
        {
            return _GetItems();
        }

        public void ActivateItem(string i_sItem)
        {
            _ActivateItem(i_sItem);
        }

        public void RemoveItem(string i_sItem)
        {
            _RemoveItem(i_sItem);
        }



        private void _SetItems(List<string> i_liItems)
        {
            // Copied first: the list may be the one GetItems handed out, cleared below.
            i_liItems = new List<string>(i_liItems);
            m_liUsingList.Clear();

            // Truncation keeps the leading items. For example, five items with a maximum of 3 keep
            // items 0 to 2.
            int nCount = Math.Min(i_liItems.Count, m_nMaxItemsCount);

            m_liUsingList.AddRange(i_liItems.GetRange(0, nCount));

            m_evItemsChanged?.Invoke(m_liUsingList);
        }

        private List<string> _GetItems()
        {
            return m_liUsingList;
        }

        private void _ActivateItem(string i_sItem)
        {
            int nMRUindex = m_liUsingList.IndexOf(i_sItem);

            if (nMRUindex == -1)
            {
                m_liUsingList.Insert(0, i_sItem);

                // The count was at most the maximum before the insert, so one removal restores the
                // cap. With a maximum of 0, the new item is dropped at once and the event still
                // fires.
                if (m_liUsingList.Count > m_nMaxItemsCount)
                {
                    m_liUsingList.RemoveAt(m_liUsingList.Count - 1);
                }
            }
            else if (nMRUindex != 0)
            {
                m_liUsingList.RemoveAt(nMRUindex);
                m_liUsingList.Insert(0, i_sItem);
            }
            else
            {
                // The item is already the most recent, so nothing changes and no event is raised.
                return;
            }

            m_evItemsChanged?.Invoke(m_liUsingList);
        }

        private void _RemoveItem(string i_sItem)
        {
            int nMRUindex = m_liUsingList.IndexOf(i_sItem);

            if (nMRUindex != -1)
            {
                m_liUsingList.RemoveAt(nMRUindex);

                m_evItemsChanged?.Invoke(m_liUsingList);
            }
        }
    }
}
