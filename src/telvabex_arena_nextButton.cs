/*
 * Steps the selection in the grid named arenaGrid left or right among its children. When the
 * selection is already at the first or last child, the grid is shifted by boarderShift instead.
 */
using UnityEngine;

public class telvabex_arena_nextButton : MonoBehaviour
{

		public NextType type;

		public enum NextType
		{
				Left,
				Right
		}

		public float boarderShift;

		private GameObject arenaGrids;
		private Vector3 temp;

		// Use this for initialization
		void Start ()
		{
				// Looked up by name once; if it is missing, clicks do nothing.
				arenaGrids = GameObject.Find ("arenaGrid");
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		void OnClick ()
		{
				if (arenaGrids) {

						UIGridSelected grid = arenaGrids.GetComponent<UIGridSelected> ();
						if (grid) {
								// Captured before the loop, so changing grid.Selected inside it
								// cannot produce a second match.
								GameObject selectedObj = grid.Selected;

								for (int i = 0; i < arenaGrids.transform.childCount; i++) {
										if ((arenaGrids.transform.GetChild (i)).gameObject == selectedObj) {
												if (type == NextType.Right) {
														// Clamped to the last child. With 3 children and the
														// third selected, next stays 2, so the grid moves
														// left by boarderShift instead.
														int next = Mathf.Min (i + 1, (arenaGrids.transform.childCount - 1));
														GameObject arenaObj = (arenaGrids.transform.GetChild (next)).gameObject;
														if (arenaObj != grid.Selected) {
																grid.Selected = arenaObj;
														} else {
																temp = arenaGrids.transform.position;
																temp.x -= boarderShift;													
																arenaGrids.transform.position = temp;
														}

												} else {
														int next = Mathf.Min (i + 1, (arenaGrids.transform.childCount - 1));
														// Clamped to the first child; at index 0 the grid
														// moves right by boarderShift.
														GameObject arenaObj = (arenaGrids.transform.GetChild (Mathf.Max (i - 1, 0))).gameObject;
														if (arenaObj != grid.Selected) {
																grid.Selected = arenaObj;
														} else {
																temp = arenaGrids.transform.position;
																temp.x += boarderShift;													
																arenaGrids.transform.position = temp;
														}
												}
										}
								}
						}
				}
		}
}
