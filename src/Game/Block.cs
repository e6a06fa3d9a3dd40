/*
 * Forwards the mouse events of one block piece to its parent BlockGroup by message name. It also
 * sends the release itself once the group is held but the left button is up.
 */
using UnityEngine;

namespace Game
{
	public class Block : MonoBehaviour
	{
        public int Row;
        public int Col;
        BlockGroup blockGroup;

		void Start()
		{
            // The direct parent must carry the BlockGroup, or every forwarded message fails.
            blockGroup = transform.parent.gameObject.GetComponent<BlockGroup>();
		}
		
		void Update()
		{
            // コントレーラーだと GUIUtilityがClick済みと判定して反応しない
            if (blockGroup.IsCatchBlock && !Input.GetKey(KeyCode.Mouse0)) {
                // Polling each frame lets a drop be detected even when OnMouseUp is never
                // delivered.
                blockGroup.SendMessage("_OnMouseUp");
            }
		}
		
		void OnMouseDown()
		{
			blockGroup.SendMessage("_OnMouseDown");
		}
		
		void OnMouseDrag()
		{
			blockGroup.SendMessage("_OnMouseDrag");
		}
	}
}
