/*
 * Turns drags on a full-screen collider into panel swipes for GameController. OnMouseDown records
 * the start positions. OnMouseDrag moves Panel_Main with the pointer once it has passed a 10-pixel
 * threshold. OnMouseUp either asks GameController to move one panel or tweens the panel back. Each
 * handler returns early while PanelMoving is set, and mouseDragging ties down, drag and up into
 * one gesture.
 */
using UnityEngine;

namespace Top
{
	public class MouseListener : MonoBehaviour {

		// マウスドラッグの距離しきい値
		const float dragThreshold = 10f;

		private GameController gameController;
		private RectTransform mainPanelTr;
		private Vector2 prevPosition;
		private Vector2 startMousePosition;
		private Vector2 startPosition;
		private Vector2 startPanelPosition;
		private Vector2 size;
		private bool mouseDragging;
		private bool dragStart;

		void Start() {
			gameController = GameObject.Find("Scripts").GetComponent<GameController>();
			mainPanelTr = GameObject.Find("Panel_Main").GetComponent<RectTransform>();
			var boxCollider = GetComponent<BoxCollider2D>();
			// Sizes the collider to the visible world area so it catches presses anywhere. The
			// same size later converts world deltas into UI units.
			size = boxCollider.size = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) * 2;
		}

		void OnMouseUp()
		{
			// ドラッグ以外はリターン
			if (!mouseDragging) return;

			// ドラッグ終了処理
			mouseDragging = false;

			// 移動中は何もしない
			if (gameController.PanelMoving) return;

			// マウスとスタートの座標を比較して、ドラッグされたことを確認する
			// GetMousePositionを使うことで、Pause中でも正常な座標を取れるため改修
			Vector3 mousePosition = Utils.GetMousePosition();

			// 同じX位置の場合は何もしない
			if (mousePosition.x == startPosition.x) return;

                        // A release at least 1 world unit from the start changes panel. A smaller
                        // drag that passed the pixel threshold snaps back.
                        if(Mathf.Abs(mousePosition.x - startPosition.x) >= 1)
                        {
                                // マウスポジションのXが減っているということは右スライドで移動しようとしているということ
                                if (mousePosition.x < startPosition.x)
                                        gameController.MoveRight();
                                else
                                        gameController.MoveLeft();
                        }
                        else if(dragStart)
                        {
                            gameController.PanelMoving = true;
                            LeanTween.move(mainPanelTr, startPanelPosition, 0.3f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
                                gameController.PanelMoving = false;
                            });
                        }
                }

                void OnMouseDown() {
			// 移動中は何もしない
			if (gameController.PanelMoving) return;

			// ドラッグする準備
			mouseDragging = true;
			startMousePosition = Input.mousePosition;
			// GetMousePositionを使うことで、Pause中でも正常な座標を取れるため改修
			startPosition = prevPosition = Utils.GetMousePosition();
			startPanelPosition = mainPanelTr.anchoredPosition;
			dragStart = false;
		}

		void OnMouseDrag()
		{
			// ドラッグしていなければリターン
			if (!mouseDragging) return;

			// 移動中は何もしない
			if (gameController.PanelMoving) return;

			// 座標変換
			var mousePosition = Utils.GetMousePosition();
			// Measured from the previous event, so the panel follows the pointer step by step.
			var distance = mousePosition - new Vector3(prevPosition.x, prevPosition.y, 0);

			if (!dragStart)
			{
				// ドラッグ前に指定距離以下の場合は、移動処理をしない・・・
				if (Mathf.Abs(Input.mousePosition.x - startMousePosition.x) < dragThreshold)
				{
                                        prevPosition = mousePosition;
                                        return;
                                }
                        }
                        dragStart = true;

                        // マウスのポジションにパネルをドラッグする
                        var distanceX = distance.x * (mainPanelTr.rect.size.x / size.x);

			// スライド禁止のパターンの場合は何もしない（ただし、結果的に動いてしまう場合は対象外）
			// 現在のパネルが左端かつ左に移動しようとしている
			if ( gameController.CurrentPanel == (int)Panel.Option && mainPanelTr.anchoredPosition.x + distanceX > startPanelPosition.x ||
				 gameController.CurrentPanel == GameController.PanelCount && mainPanelTr.anchoredPosition.x + distanceX < startPanelPosition.x )
			{
				// On the first or last panel an outward drag is dropped and the start point is
				// reset here, so the release is measured from this point.
				startPosition = prevPosition = Utils.GetMousePosition();
				return;
			}

			// Example: a 1080-wide panel rect with size.x 10 turns a 0.5-unit pointer move into 54
			// UI units.
			mainPanelTr.anchoredPosition += new Vector2(distanceX, 0);
			prevPosition = mousePosition;
		}
	}
}
