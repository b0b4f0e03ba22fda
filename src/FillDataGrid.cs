/*
 * Shares the grid's client width equally among the columns of each table style; columns keep their
 * widths until FillColumns is called.
 */
namespace SpeedOMeter
{
    public class FillDataGrid : System.Windows.Forms.DataGrid
	{
		/// <summary>
		/// equally fill the columns grid width
		/// </summary>
		public void FillColumns()
		{
			if(TableStyles != null && TableStyles.Count > 0)
			{
				int width = base.ClientSize.Width;
				for (int tableStyleIndex = 0; tableStyleIndex < TableStyles.Count; tableStyleIndex++)
				{
					System.Windows.Forms.DataGridTableStyle tableStyle = TableStyles[tableStyleIndex];				
					// Styles with no columns are skipped, which keeps the division below from
					// dividing by zero.
					if(tableStyle.GridColumnStyles.Count > 0)
					{
						// Integer division drops the remainder: 305 pixels over 3 columns gives
						// 101 each, leaving 2 pixels unfilled.
						int colWidth = width / tableStyle.GridColumnStyles.Count; 
						for (int columnIndex = 0; columnIndex < tableStyle.GridColumnStyles.Count; columnIndex++)
						{							
							tableStyle.GridColumnStyles[columnIndex].Width = colWidth;
						}
					}					
				}
			}
			
		}
	}
}
