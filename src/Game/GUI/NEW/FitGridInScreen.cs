/*
 * Stretches the cell width of a GridLayoutGroup on the same object so the columns fill the width
 * of the parent Canvas. Cell height is kept as it is. This runs in Start and whenever FitScreen is
 * called. A grid with the Flexible constraint is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Extensions
{
	public class FitGridInScreen : MonoBehaviour
	{

		private GridLayoutGroup gridLayout;
		private Canvas canvas;

		// Use this for initialization
		void Start()
		{
			FitScreen();
		}

		public void FitScreen()
		{
			gridLayout = gameObject.GetComponent<GridLayoutGroup>();
			canvas = gameObject.GetComponentInParent<Canvas>();


			float columnCount = 0;
			float width = (canvas.transform as RectTransform).rect.width;

			if (gridLayout.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
			{
				columnCount = gridLayout.constraintCount;
				gridLayout.cellSize = new Vector2(width / columnCount, gridLayout.cellSize.y);
			}
			if (gridLayout.constraint == GridLayoutGroup.Constraint.FixedRowCount)
			{
				// With fixed rows, the column count comes from the child count. For example, 10
				// children in 3 rows gives Ceil(3.33) = 4 columns, and on a 1080-wide canvas each
				// cell becomes 270 wide.
				columnCount = Mathf.Ceil(gridLayout.transform.childCount / (float)gridLayout.constraintCount);

				Debug.Log("Calculated Column Count: " + columnCount + " Cellsize: " + width / columnCount);
				gridLayout.cellSize = new Vector2(width / columnCount, gridLayout.cellSize.y);
			}
		}
	}
}
