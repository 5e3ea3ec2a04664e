/*
 * Shows the account's relationships in a wrapping scroll list: activation asks the account for the
 * list and rebuilds the view through updateContents once it arrives. updateContents copies the
 * relationship manager's entries into _sortedRelationships, sorts them, and adds one wrap item per
 * entry, which SetItemData fills by index. Each row gets updateContents as its refresh callback,
 * so a row can trigger a full rebuild.
 */
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class DialogRelationShip : DialogBase
    {
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private WrapController _wrapController;

        /// <summary>
        /// Sorted snapshot the wrap callback indexes into; rebuilt on every updateContents.
        /// </summary>
        private List<RelationshipInfo> _sortedRelationships = new List<RelationshipInfo>();

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            base.init(L10n.getText("txt_ui_relationship_title"), gameObject);
            // The activated ones from the server, then each one of the table with whether it can be activated.
            Singleton<Account>.instance.reqGetRelationshipList(updateContents);
        }

        public void updateContents()
        {
            base.uiUpdate();

            _wrapController.removeAllItem();

            var relationships = Singleton<Account>.instance.relationshipMgr.relationships;
            _sortedRelationships.Clear();
            var enumerator = relationships.GetEnumerator();
            while (enumerator.MoveNext())
            {
                _sortedRelationships.Add(enumerator.Current.Value);
            }
            // Activatable entries first, then activated ones, then by relationship code.
            _sortedRelationships.Sort(sortActivatable);

            _wrapController.OnInitializeItem(SetItemData);
            for (int i = 0, count = _sortedRelationships.Count; i < count; i++)
            {
                _wrapController.addItem();
            }

            _scrollView.ResetPosition();
            _wrapController.reposition();
        }

        private void SetItemData(GameObject go, int wrapIndex, int realIndex)
        {
            RelationshipItem relationshipItem = go.GetComponent<RelationshipItem>();
            // 음수가 들어와도 정상 데이터를 받아오도록 양수로 변경 
            int realIdx = realIndex < 0 ? -realIndex : realIndex;
            relationshipItem.setRelationshipInfo(_sortedRelationships[realIdx]);
            relationshipItem.setRefreshList(updateContents);
        }

        /// <summary>
        /// Among two activatable entries the one not yet activated comes first; other pairs fall to
        /// sortActivated. E.g. activatable-but-inactive A precedes activatable-and-active B, and a
        /// non-activatable active C precedes a non-activatable inactive D.
        /// </summary>
        private int sortActivatable(RelationshipInfo lhs, RelationshipInfo rhs)
        {
            if (lhs.isActivatable == true && rhs.isActivatable == false)
            {
                return -1;
            }
            else if (lhs.isActivatable == false && rhs.isActivatable == true)
            {
                return 1;
            }
            else if (lhs.isActivatable == true && rhs.isActivatable == true)
            {
                if (lhs.isActivated == true && rhs.isActivated == false)
                {
                    return 1;
                }
                else if (lhs.isActivated == false && rhs.isActivated == true)
                {
                    return -1;
                }
            }

            return sortActivated(lhs, rhs);
        }

        private int sortActivated(RelationshipInfo lhs, RelationshipInfo rhs)
        {
            if (lhs.isActivated == true && rhs.isActivated == false)
            {
                return -1;
            }
            else if (lhs.isActivated == false && rhs.isActivated == true)
            {
                return 1;
            }

            return sortCodeOrder(lhs, rhs);
        }

        private int sortCodeOrder(RelationshipInfo lhs, RelationshipInfo rhs)
        {
            // Ascending by code; the sign of the int difference gives the order.
            return (int)lhs.relationshipCode - (int)rhs.relationshipCode;
        }

        public void gevHelpPage()
        {
            openHelpPage(TutorialCategory.Relationship);
        }
    }
}
