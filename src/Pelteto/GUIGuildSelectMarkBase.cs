/*
 * Builds markCount emblem cells, each told its index and the current emblem name so it can draw
 * itself selected or not, and keeps them in _marks in grid order. When a cell reports it was
 * picked, selectMark turns selection on for that index alone and then passes the sprite name to
 * eventSelectedMark.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The guild emblem picker: a cell per emblem with the current one selected; picking another
    /// raises eventSelectedMark with its sprite name.
    /// </summary>
    public class GUIGuildSelectMarkBase : MonoBehaviour
    {
        [SerializeField] private GridController gridCtrlr;
        [SerializeField] private int markCount;

        public Action<string> eventSelectedMark;

        private List<DialogGuildMarkListItem> _marks = new List<DialogGuildMarkListItem>();

        public void initialize(string selectedMark)
        {
            gridCtrlr.removeAllItem();
            _marks.Clear();

            // markCount comes from the inspector; zero leaves an empty grid.
            for (int i = 0; i < markCount; ++i)
            {
                DialogGuildMarkListItem mark = gridCtrlr.addItem(false).GetComponent<DialogGuildMarkListItem>();
                mark.setInitValue(i, selectedMark);
                mark.eventIsSelected += selectMark;
                _marks.Add(mark);
            }
            gridCtrlr.reposition();
        }

        void selectMark(string spriteName, int index)
        {
            for (int i = 0; i < _marks.Count; ++i)
            {
                _marks[i].setSelection(i == index);
            }
            if (eventSelectedMark != null)
            {
                eventSelectedMark(spriteName);
            }
        }
    }
}
