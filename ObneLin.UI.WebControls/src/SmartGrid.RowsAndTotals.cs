/*
 * Holds the grid's per-row and per-cell overrides and writes the grid's body, column, total and
 * status HTML. Overrides live in htRows: each int row index maps to a Hashtable whose keys are a
 * column name plus a suffix such as ".enabled" or ".allowNull", and the "Col" entry holds the
 * column colours. The setters only store or remove entries, and RenderContentRowHtml reads them
 * back as it writes each row. Rows must be rendered in order, because cell merging carries state
 * in lastRowCellMerged from one row to the next. RenderContentColHtml and the two total renderers
 * describe columns to the client, and RenderStatusHtml writes the add/insert/delete toolbar.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Text;
using System.Data.Common;
using System.Xml;

namespace ObneLin.UI.WebControls
{
	public partial class SmartGrid : System.Web.UI.WebControls.WebControl, IPostBackEventHandler ,IPostBackDataHandler{

		#region 获得单元格的颜色
		/// <summary>
		/// 获得单元格的颜色
		/// </summary>
		/// <param name="colName">列</param>
		/// <returns></returns>
		public string getColumnColor(string colName)
		{
			// The lookup has three levels: htRows["Col"] must be a Hashtable, its "ColumnColor"
			// entry must be a Hashtable, and that table is keyed by column name. A missing level
			// at any point gives null.
			string strKey = "ColumnColor";
			if (!htRows.ContainsKey("Col") || !((System.Collections.Hashtable)htRows["Col"]).ContainsKey(strKey))
				return null;
			System.Collections.Hashtable htCols = (System.Collections.Hashtable)((System.Collections.Hashtable)htRows["Col"])[strKey];
			if (!htCols.ContainsKey(colName))
			{
				return null;
			}

			// A key that is present but holds null still returns null, and any other stored object
			// is returned through ToString.
			return htCols[colName] == null ? null : htCols[colName].ToString();

		}
		#endregion

		#region 是否允许为空值
		/// <summary>
		/// 设置指定单元格是否允许为空值
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="colName"></param>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public void setCellAllowNull(int rowIndex, string colName,bool? AllowNull)
		{
			// The flag sits in the same row table as the ".enabled" keys, so one row can carry
			// both kinds of override for a column.
			string strKey = colName + ".allowNull";
			Hashtable htRow;
			if (htRows.ContainsKey(rowIndex))
			{
				htRow = (Hashtable)htRows[rowIndex];
				if (htRow.ContainsKey(strKey))
				{
					// Passing null removes an existing override, so getCellAllowNull goes back to
					// returning null for that cell.
					if (!AllowNull.HasValue)
					{
						htRow.Remove(strKey);
					}
					else
					{
						htRow[strKey] = AllowNull;
					}
				}
				else
				{
					// Passing null when no entry exists does nothing, so clearing never adds a
					// key.
					if (!AllowNull.HasValue)
						return;
					htRow[strKey] = AllowNull;
				}
			}
			else
			{
				//增加一行
				if (!AllowNull.HasValue)
					return; //不行增加新的行
				// A row table is created only when there is a value to store. For example,
				// setCellAllowNull(3, "Qty", false) on an empty htRows creates htRows[3] = {
				// "Qty.allowNull": false }.
				htRow = new Hashtable();
				htRow[strKey] = AllowNull;
				htRows[rowIndex] = htRow;
			}
		}
		/// <summary>
		/// 检查指定单元格是否允许为空
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="colName"></param>
		/// <returns></returns>
		public Nullable<bool> getCellAllowNull(int rowIndex, string colName)
		{
			string strKey = colName + ".allowNull";
			// Returns null when the row or the key is absent, so a caller can tell "no override"
			// apart from false. Row rendering writes the allowNull attribute only when a value is
			// present.
			if (!htRows.ContainsKey(rowIndex))
				return null;
			else
			{
				Hashtable htRow = (Hashtable)htRows[rowIndex];
				if (!htRow.ContainsKey(strKey))
				{
					return null;
				}
				else
					return (Nullable<bool>)htRow[strKey];
			}
		}
		#endregion

		#region 行是否启用
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public void setRowEnable(int rowIndex, Nullable<bool> Enabled)
		{
			string strValue = string.Empty;
			// The flag is stored as text through setRowControlInfo under "rowEnable". True becomes
			// bool.TrueString, false becomes bool.FalseString, and null is passed through
			// unchanged.
			if (Enabled.HasValue)
				strValue = Enabled.Value.ToString();
			else
				strValue = null;
			setRowControlInfo(rowIndex, "rowEnable", strValue);
		}
		/// <summary>
		/// 获取行是否启用
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <returns></returns>
		public Nullable<bool> getRowEnable(int rowIndex)
		{
			Nullable<bool> bRetValue = null;
			object objRetVal = getRowControlInfo(rowIndex, "rowEnable");
			if (objRetVal != null)
			{
				// This is an ordinal comparison with "True", so any other stored text, including
				// "true" in lower case, reads as false.
				if (objRetVal.ToString() == bool.TrueString)
					bRetValue = true;
				else
					bRetValue = false;
			}
			return bRetValue;
		}
		#endregion

		/// <summary>
		/// Returns the stored text unchanged. Row rendering copies it into the rowEnable attribute.
		/// </summary>
		public string getRowEnableString(int rowIndex)
		{
			object objRetVal = getRowControlInfo(rowIndex, "rowEnable");
			if (objRetVal != null)
			{
				return objRetVal.ToString();
			}
			return null;
		}

		#region 是否启用单元格
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		
		public void setEnableCell(int rowIndex, string colName, Nullable<bool> Enabled)
		{
			// Forwards the nullable value, so null clears the override exactly as it does in
			// setCellEnable.
			setCellEnable(rowIndex, colName, Enabled);
		}
		/// <summary>
		/// 设置指定单元格是否启用,如果部分情况下只是为了判断是否启用单元格，而并不是打印是否启用那么可以使用setEnableCell
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="colName"></param>
		/// <param name="Enabled"></param>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public void setCellEnable(int rowIndex, string colName, Nullable<bool> Enabled)
		{
			// Uses the same null-removes, null-never-creates rules as setCellAllowNull, under the
			// key colName + ".enabled".
			string strKey = colName + ".enabled";
			Hashtable htRow;
			if (htRows.ContainsKey(rowIndex))
			{
				htRow = (Hashtable)htRows[rowIndex];
				if (htRow.ContainsKey(strKey))
				{
					if (!Enabled.HasValue)
					{
						htRow.Remove(strKey);
					}
					else
					{
						htRow[strKey] = Enabled;
					}
				}
				else
				{
					if (!Enabled.HasValue)
						return;
					htRow[strKey] = Enabled;
				}
			}
			else
			{
				//增加一行
				if (!Enabled.HasValue)
					return; //不行增加新的行
				htRow = new Hashtable();
				htRow[strKey] = Enabled;
				htRows[rowIndex] = htRow;
			}
		}

		/// <summary>
		/// 设置指定单元格是否启用
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="colName"></param>
		/// <param name="Enabled"></param>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		public void setEnableCell(int rowIndex, string colName, bool Enabled)
		{
			// This bool overload always stores a value and creates the row table when it is
			// missing. It writes the same ".enabled" key, so getEnableCell reads values from
			// either overload.
			colName += ".enabled";
			Hashtable ht;
			if (htRows.ContainsKey(rowIndex))
			{
				ht = (Hashtable)htRows[rowIndex];
				if (ht.ContainsKey(colName))
				{
					ht[colName] = Enabled;
				}
				else
				{
					ht[colName] = Enabled;
				}
			}
			else
			{
				//增加一行
				ht = new Hashtable();
				ht[colName] = Enabled;
				htRows[rowIndex] = ht;
			}
		}
		/// <summary>
		/// 检查指定单元格是否启用了
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="colName"></param>
		/// <returns></returns>
		public Nullable<bool> getEnableCell(int rowIndex, string colName)
		{
			// Null means the cell has no override. In that case row rendering falls back to the
			// column's ReadOnly flag.
			if (!htRows.ContainsKey(rowIndex))
				return null;
			else
			{
				Hashtable htRow = (Hashtable)htRows[rowIndex];
				colName += ".enabled";
				if (!htRow.ContainsKey(colName))
				{
					return null;
				}
				else
					return (Nullable<bool>)htRow[colName];
			}
		}
		#endregion

		#region 渲染行
		/// <summary>
		/// 渲染一行
		/// </summary>
		/// <param name="output"></param>
		/// <param name="dataR"></param>
		/// <param name="number"></param>
		private void RenderContentRowHtml(HtmlTextWriter output, object dataR, int number,string[] dataKeyFields,object nextDataRow)
		{
			// number serves both as the key into htRows and as the parity that picks the row
			// style. nextDataRow is compared with dataR to decide cell merging, and a null
			// nextDataRow ends every merge at this row.
			string strValue = string.Empty;
			string cellStyleName = CellStyleName;
			string altCellStyleName = AlternatingCellStyleName;
			SmartGridColumnCollection cs = Columns;
			// In quick page mode no TR is written, but the XML row below can still be added.
			if (!EnableQuickPageMode)
			{
				string rowEnableSelect = getRowEnableSelect(number) ? string.Empty : " rowEnableSelect=\"false\" ";
				// Even row numbers get RowStyleName and odd ones get AlternatingRowStyleName. For
				// example, rows 0 and 2 share one style and row 1 takes the other.
				output.Write("<TR " + rowEnableSelect + " HEIGHT=\"" + RowHeight + "\" class=\"" + (number % 2 == 0 ? RowStyleName : AlternatingRowStyleName));
				//写入行编码
				output.Write("\" rowNo=" + number + "" + string.Empty);
				//写入是否启用
				string strRowState = this.getRowEnableString(number);
				if (strRowState != null && strRowState != string.Empty)
				{
					output.Write(" rowEnable='" + strRowState + "' ");
				}
				// Each key field becomes an attribute on the TR, named after the field and holding
				// its attribute-encoded value.
				if (dataKeyFields != null)
				{
					foreach (string sKey in dataKeyFields)
					{
						strValue = this.GetRenderCellText(dataR, sKey);
						output.Write(" " + sKey + " =\"" + HttpUtility.HtmlAttributeEncode(strValue) + "\"");
					}
				}
				output.Write(">");
				// mergedFlag starts true for each row and stays false once one merge column
				// differs from the next row. A later merge column in the same row therefore merges
				// only if every earlier merge column also merged. index counts merge columns only
				// and indexes lastRowCellMerged.
				bool mergedFlag = true;
				int index = 0;
				//渲染 非列表数据
				foreach (SmartGridColumn col in cs)
				{
					// When exporting to Excel, hidden columns are left out entirely. Otherwise
					// they are still written and hidden through TDVisible's style.
					if (this.IsExport2Excel && !col.Visible)
						continue;
					strValue = this.GetRenderCellText(dataR, col.ColumnName);
					string tdVisible = TDVisible(col.Visible, false);
					// A date whose year is 1899 is shown as blank. Text that fails to parse is
					// kept as it is.
					if (col.DataType == "System.DateTime")
					{
						try
						{
							DateTime dtTime = DateTime.Parse(strValue);
							if (dtTime.Year == 0 || dtTime.Year == 1899)
							{
								strValue = string.Empty;
							}
						}
						catch (System.Exception ex)
						{
						}
					}
					if (strValue != null)
					{
						strValue = strValue.Trim();
						strValue = this.GetFormatCellText(strValue, col);
					}
					string cellStyle = cellStyleName;
					// A cell override wins over the column. An explicit false gives the disabled
					// style and D=1, and an explicit true gives D=0 with the normal style even on
					// a read-only column. With no override, a ReadOnly column gets the disabled
					// style and no D attribute.
					Nullable<bool> cellEnabled = this.getEnableCell(number, col.ColumnName);
					string enabledAttribute = string.Empty;
					if (cellEnabled.HasValue)
					{
						if (!cellEnabled.Value)
						{
							cellStyle = DisabledCellStyleName;
							enabledAttribute = " D=1 ";
						}
						else
							enabledAttribute = " D=0 ";
					}
					else
					{
						if (col.ReadOnly)
						{
							cellStyle = DisabledCellStyleName;
						}

					}
					if (col.ShowAmountLine)
					{
						tdVisible += "padding-right:0px;";
						output.Write("<TD  class=\"AmountCellStyle\"");
					}
					else
					{
						string lastCssCls = cellStyle;
						if (col.IsMergeColumn)
						{
							if (mergedFlag)
							{
								// Text is compared with the next row ignoring case under the
								// current culture. A cell that starts a run gets firstMergeStyle,
								// and a middle cell gets cellMergeStyle. For a column holding A,
								// A, B: row 0 gets firstMergeStyle, row 1 gets lastMergeStyle, and
								// row 2 gets the normal style.
								if (nextDataRow != null && string.Equals(this.GetRenderCellText(dataR, col.ColumnName),
									this.GetRenderCellText(nextDataRow, col.ColumnName), StringComparison.CurrentCultureIgnoreCase))
								{
									if (!this.lastRowCellMerged[index])
										lastCssCls = "firstMergeStyle";
									else
										lastCssCls = "cellMergeStyle";
									mergedFlag = true;
								}
								else
								{
									mergedFlag = false;
									lastCssCls = this.lastRowCellMerged[index] ? "lastMergeStyle" : cellStyle;
								}
							}
							else
							{
								mergedFlag = false;
								lastCssCls = this.lastRowCellMerged[index] ? "lastMergeStyle" : cellStyle;
							}
							// Saves whether this cell merges into the next row, so the next call
							// can tell whether it continues a run.
							this.lastRowCellMerged[index] = mergedFlag;
							index++;
						}
						//value 是为复合、自定义控件 提供功能
						output.Write("<TD class=\"" + lastCssCls + "\"");
					}
					// A non-string column carries its formatted text in a value attribute before
					// any display formatting, for composite and custom controls on the client.
					if (string.Compare(col.DataType, "System.String", true) != 0)
					{
						output.Write(" value=\"" + HttpUtility.HtmlEncode(strValue) + "\"");
					}
					output.Write(enabledAttribute);
					Nullable<bool> bAllowNull = this.getCellAllowNull(number, col.ColumnName);
					if (bAllowNull.HasValue)
					{
						output.Write(" allowNull='" + bAllowNull.Value.ToString() + "' ");
					}

					bool bNegativeValue = false;
					// A negative number only changes the text colour of the child tag, and only
					// when regex accepts the text before it is parsed.
					if (col.DataType == typeof(decimal).ToString() ||
						col.DataType == typeof(Int64).ToString() ||
						col.DataType == typeof(Int32).ToString() ||
						col.DataType == typeof(float).ToString() ||
						col.DataType == typeof(Double).ToString())
					{
						if (strValue + string.Empty != string.Empty)
						{
							if (this.regex(strValue))
							{
								decimal decValue = decimal.Parse(strValue) * 100;
								if (decValue < 0)
									bNegativeValue = true; //字符串负数
							}
						}

					}
					string sColumnColor = this.GetLastCellColor(number, col.ColumnName);
					if (!string.IsNullOrEmpty(sColumnColor))
						tdVisible += "background-color:" + sColumnColor + ";";
					// The level text is cut at the first ".", parsed, reduced by
					// IndentedStartIndex, and multiplied by indentedLength. For example, level
					// "3.0" with a start of 1 and a length of 12 gives padding-left:24px. Text
					// that does not parse as an integer adds no indent.
					if (this.IndentedColumn != string.Empty && this.IndentedColumn == col.ColumnName)
					{
						string levelValue = this.GetRenderCellText(dataR, this.IndentedLevelColumn);
						if (!string.IsNullOrEmpty(levelValue))
						{
							int ilevel = 0;
							if (!(levelValue.IndexOf(".") == -1))
								levelValue = levelValue.Substring(0, levelValue.IndexOf("."));
							if (int.TryParse(levelValue, out ilevel))
							{
								ilevel -= IndentedStartIndex;
								if (ilevel != 0)
									tdVisible = tdVisible + "padding-left:" + (ilevel * this.indentedLength) + "px;";
							}
						}
					}
					if (tdVisible != string.Empty)
						output.Write(" style=\"" + tdVisible + "\"");
					output.Write("><" + TDChildTag + string.Empty);
					if (bNegativeValue)
						output.Write(" style=\"color:" + this.NegativeFormatColor + ";\""); //设置负数字体颜色
					output.Write(">");
					// An embedded column renders itself through its shared column object. Per-row
					// settings are written onto that object before Render and restored afterwards,
					// so they do not leak into the next row.
					if (col.EditMode == EditMode.Embedding) //从页面模板中获得内容
					{
						string csClassName = col.GetType().ToString();
						switch (csClassName)
						{
							case "ObneLin.UI.WebControls.CheckBoxColumn":
								#region 处理checkBox
								bool checkBoxReadOnly = col.ReadOnly;
								// Normalises the value: empty stays empty, "1", "-1" or "true" in
								// any case become "true", and anything else becomes "false".
								if (strValue == string.Empty)
								{
									strValue = string.Empty;
								}
								else if (strValue == "1" || strValue == "-1" || strValue.Equals("true", StringComparison.OrdinalIgnoreCase))
									strValue = "true";
								else
									strValue = "false";
								col.Value = strValue;
								// A grid-level ReadOnly wins; otherwise the cell override decides.
								// Disabled follows only the cell override and is false when there
								// is none.
								if (ReadOnly)
								{
									col.ReadOnly = true;
								}
								else if (cellEnabled.HasValue)
								{
									if (!cellEnabled.Value)
									{
										col.ReadOnly = true;
									}
									else
									{
										col.ReadOnly = false;   //checkbox只靠启用、禁用来判断当前的状态的
                                            
									}
								}
								if (cellEnabled.HasValue)
								{
									if (!cellEnabled.Value)
									{
										col.Disabled = true;
									}
									else
									{
										col.Disabled = false;   //checkbox只靠启用、禁用来判断当前的状态的
									}
								}
								else
									col.Disabled = false;
								//MultiSelect列，如果是只读，则不允许进行选择
								if (col.ColumnName == "MultiSelect" && !getRowEnableSelect(number))
									col.ReadOnly = true;
								col.Render(output);
								// Restores the configured ReadOnly and clears Disabled, so the
								// next row starts from the column's own settings.
								col.ReadOnly = checkBoxReadOnly; //回复到原来的编辑类型
								col.Disabled = false;
								break;
								#endregion
							case "Ufida.T.EAP.WebControls.Grid.LinkColumn":
								#region 处理Link
								// The link column receives the cell text as its value before it
								// renders.
								col.Value = strValue;
								// A disabled cell renders its link read-only. The column is shared
								// by every row, so its ReadOnly is restored after rendering.
								bool linkReadOnly = col.ReadOnly;
								if (cellEnabled.HasValue && !cellEnabled.Value)
									col.ReadOnly = true;
								col.Render(output);
								col.ReadOnly = linkReadOnly;
								break;
								#endregion
							// Other embedded column types write nothing inside the child tag.
							default:
								break;
						}
					}
					else
					{
						//没有定义编辑列
						if (strValue.Length == 0)
							strValue = "&nbsp;";
						else
						{
							try
							{
								// A percentage is multiplied by 100 and shown with Scale - 2
								// decimals, with N0 as the minimum. For example, 0.1234 at Scale 4
								// shows "12.34%", and at Scale 2 it shows "12%".
								if (col.Format == "Percent")
								{
									decimal iPercent = decimal.Parse(strValue) * 100;
									string sDecPlaces = "N0";
									if (col.Scale > 2)
										sDecPlaces = "N" + ((Int16)(col.Scale - 2)).ToString();
									strValue = iPercent.ToString(sDecPlaces) + "%";

								}
								else if (col.DataType == typeof(Int64).ToString() ||
									col.DataType == typeof(decimal).ToString() ||
									col.DataType == typeof(double).ToString() ||
									col.DataType == typeof(float).ToString())
								{
									// A custom Format other than "Amount" is used as the .NET
									// format string; otherwise N{Scale} is used. For example,
									// 1234.5 at Scale 2 gives "1,234.50" in a culture that groups
									// with commas. Text that fails to parse leaves the value as it
									// was.
									if (!col.ShowAmountLine)
									{
										//非格式化的数值类型
										decimal decValue = decimal.Parse(strValue);
										string sDecPlaces = "N0";
										if (col.Format != string.Empty && col.Format != "Amount")
										{
											sDecPlaces = col.Format;
										}
										else if (col.Scale > 0)
										{
											sDecPlaces = "N" + col.Scale.ToString();
										}
										strValue = decValue.ToString(sDecPlaces);
									}

								}
							}
							catch (System.Exception ex)
							{
							}
							// The amount-line form shows whole hundredths with no sign or
							// grouping, padded to at least three digits. For example, 12.34
							// becomes "1234", 0.42 becomes "042" and 0.05 becomes "005".
							if (col.ShowAmountLine)
							{
								#region 显参形式显示
								if (strValue + string.Empty != string.Empty)
								{
									string sDecPlaces = "N0";
									decimal decValue = decimal.Parse(strValue) * 100;
									if (decValue < 0)
										decValue = decValue * -1;
									strValue = decValue.ToString(sDecPlaces);
									if (strValue.Length < 3)
									{
										string s1 = "0000" + strValue;
										if (strValue.Length == 1)
										{
											strValue = s1.Substring(2);
										}
										else
										{
											strValue = s1.Substring(3);
										}
									}
									if (decValue < 0)
									{
										strValue = HttpUtility.HtmlEncode(strValue).Replace("-", string.Empty).Replace(",", string.Empty);
									}
									else
										strValue = HttpUtility.HtmlEncode(strValue).Replace(",", string.Empty);
								}
								#endregion
							}
							else if (!string.IsNullOrEmpty(col.BooleanText))
							{
								#region 正负值替换显示
								// The mapped text from GetBooleanText replaces the raw value and
								// is HTML-encoded.
								strValue = HttpUtility.HtmlEncode(col.GetBooleanText(strValue));
								#endregion
							}
							else
							{
								//没有格式化的数值
								strValue = HttpUtility.HtmlEncode(strValue);
								if (strValue + string.Empty != string.Empty)
								{
									// Spaces become &nbsp; so runs of spaces are not collapsed in
									// the rendered HTML.
									if (strValue.IndexOf(" ") > -1)
									{
										strValue = strValue.Replace(" ", "&nbsp;");
									}
								}
							}
						}
						// An empty value was replaced with &nbsp; above, so the child tag never
						// renders empty.
						output.Write(strValue);
					}
					output.Write("</" + TDChildTag + "></TD>");
				}
				output.Write("</TR>");
			}

			//输出到DataRow的数据
			if (!ReadOnly && this.dataSource is IDataReader)
			{
				// For an editable grid bound to an IDataReader, each rendered row is also recorded
				// in DataReaderXml with its rowNo, RowState "Unchanged" and the trimmed values of
				// DataReaderFields. This happens even in quick page mode, and it needs
				// DataReaderXml to already have a document element.
				XmlElement line = DataReaderXml.CreateElement("row");
				//写入顺序编码
				line.SetAttribute("rowNo", number.ToString());

				//写入编辑状态
				line.SetAttribute("RowState", "Unchanged");
				foreach (string sKey in DataReaderFields)
				{
					strValue = GetRenderCellText(dataR, sKey);
					if (strValue != null)
					{
						strValue = strValue.Trim();
					}
					line.SetAttribute(sKey, strValue);
				}
				DataReaderXml.DocumentElement.AppendChild(line);
			}
		}
		#endregion

		#region 渲染列
		/// <summary>
		/// 渲染列
		/// </summary>
		/// <param name="output"></param>
		/// <param name="col"></param>
		/// <param name="i"></param>
		/// <param name="frozenCol">是否为冻结列</param>
		private void RenderContentColHtml(HtmlTextWriter output, SmartGridColumn col, int i, bool frozenCol)
		{
			// Writes one col element whose short attributes carry the column's name, type, scale,
			// read-only state and editing options for the client.
			output.Write("<col");
			output.Write(" width=\"" + col.Width + "\"");
			output.Write(" align=\"" + col.HorizontalAlign.ToString().ToLower() + "\"");
			output.Write(" vAlign=\"" + col.VerticalAlign.ToString().ToLower() + "\"");
			output.Write(" A=\"" + col.ColumnName + "\"");
			output.Write(" B=" + TypeConvert2(col.DataType) + "");
			output.Write(" C=\"" + col.Scale + "\"");
			output.Write(" D=" + (col.ReadOnly ? 1 : 0) + "");
			if (col.ShowAmountLine)
			{
				output.Write(" class=\"col-AmountColumn\" style=\"OVERFLOW:hidden;TEXT-OVERFLOW:ellipsis;" + (col.Visible ? string.Empty : "display:none;") + "\"");
			}
			else
			{
				string inlineDisplay = col.Visible ? string.Empty : "display:none;";
				output.Write(" style=\"OVERFLOW:hidden;TEXT-OVERFLOW:ellipsis;" + inlineDisplay + "\"");
			}
			if (col.OnColumnTotal != null)
			{
				output.Write(" onColTotal=\"" + col.OnColumnTotal + "\"");
			}
			if (col.AllowTotal)
			{
				output.Write(" P=true");
			}
			// Only non-frozen columns point to an editor. The id has the form ClientID_col_i,
			// where i is the position the caller passes in.
			if (!frozenCol)
			{
				if (col.ControlEditor != null || col.HtmlEditor.Length > 0)
				{
					output.Write(" E=\"" + base.ClientID + "_col_" + i.ToString() + "\"");
				}
			}
			if (col.AddCopyData)
			{
				output.Write(" F=true");
			}
			if (col.NullText != null && col.NullText.Length != 0)
			{
				output.Write(" G=\"" + col.NullText + "\"");
			}
			if (col.Expression.Length != 0)
			{
				output.Write(" H=\"" + col.Expression + "\"");
			}
			if (col.Format.Length != 0)
			{
				output.Write(" T=\"" + col.Format + "\"");
			}
			if (col.FormatFunction.Length != 0)
			{
				output.Write(" L=\"" + col.FormatFunction + "\"");
			}
			if (col.EditMode == EditMode.Embedding)
			{
				output.Write(" M=true");
			}
			if (col.AllowNull)
			{
				output.Write(" N = true");
			}
			// A MaxLength of -1 writes no limit attribute.
			if (col.MaxLength != -1)
			{
				output.Write(" O =" + col.MaxLength);
			}
			output.Write(">");
		}
		#endregion

		#region 渲染数据汇总
		private void RenderContentSumHtml(HtmlTextWriter output)
		{
			// The hidden totals span is skipped when exporting to Excel, where
			// RenderContentSumHtml2Excel writes a visible total row instead.
			if (IsExport2Excel)
				return;

			SmartGridColumnCollection cs = Columns;
			// The span's a, b and c attributes carry the negative colour and the total cell and
			// row styles. Its body holds one descriptor per column, joined by ",_,", and each
			// descriptor has 12 comma-separated fields ending with the total.
			output.Write("<span style=\"display:none;\" a=\"" + NegativeFormatColor + "\" b=\"" + this.TotalCellStyleName + "\" c=\"" + this.TotalRowStyleName + "\">");
			DataTable dataTable = dataSource as DataTable;
			bool isFirst = true;
			foreach (SmartGridColumn smartGridColumn in cs)
			{
				string total = string.Empty;
				// If the source is not a DataTable, the total stays empty but the descriptor is
				// still written.
				if (dataTable != null)
				{
					decimal d = 0;
					try
					{
						if (smartGridColumn.AllowTotal)
						{
							// An AllTotal of 0 means the sum is computed with DataTable.Compute;
							// any other value is used as the total directly. If parsing fails, the
							// exception is swallowed and the total stays empty.
							if (smartGridColumn.AllTotal == 0)
								d = Decimal.Parse(dataTable.Compute("sum([" + smartGridColumn.ColumnName + "])", string.Empty).ToString());
							else
								d = smartGridColumn.AllTotal;
							// The total is shown with Scale decimals, for example 1234.5 at Scale
							// 2 gives "1,234.50", and a table with no rows shows an empty total.
							string tmpTotal = d.ToString("N" + smartGridColumn.Scale);
							if (dataTable != null && dataTable.Rows != null && dataTable.Rows.Count == 0)
								total = string.Empty;
							else
								total = tmpTotal;
						}

					}
					catch (System.Exception ex)
					{
					}
				}
				if (!isFirst)
					output.Write(",_,");
				output.Write(string.Empty
					+ smartGridColumn.Width + ","
					+ smartGridColumn.HorizontalAlign.ToString().ToLower() + ","
					+ (smartGridColumn.Visible ? "1" : "0") + ","
					+ smartGridColumn.ColumnName + ","
					+ TypeConvert2(smartGridColumn.DataType) + ","
					+ smartGridColumn.Scale + ","
					+ smartGridColumn.Format + ","
					+ smartGridColumn.FormatFunction + ","
					+ smartGridColumn.NullText + ","
					+ (smartGridColumn.AllowTotal ? "1" : "0") + ","
					+ (smartGridColumn.MonetaryAmountInWords ? "1" : "0") + ","
					+ total
					);
				isFirst = false;
			}
			output.Write("</span>");
		}
		#endregion

		#region 渲染数据汇总(用于导出到Excel)
		/// <summary>
		/// 渲染数据汇总(用于导出到Excel)
		/// </summary>
		/// <param name="output"></param>
		private void RenderContentSumHtml2Excel(HtmlTextWriter output)
		{
			// Writes a standalone table with a COLGROUP describing the columns, then a single
			// total row.
			SmartGridColumnCollection cs = Columns;
			output.Write("<table border=\"1\" cellspacing=\"0\" cellpadding=\"0\" style=\"position:static;TABLE-LAYOUT:fixed;BORDER-RIGHT:0px;BORDER-TOP:0px;BORDER-LEFT:0px;BORDER-BOTTOM:0px;\">");
			output.Write("<COLGROUP>");
			//写标题(Title)
			foreach (SmartGridColumn smartGridColumn in cs)
			{
				// Both loops skip hidden columns during export, so the number of COL elements
				// matches the number of TD cells.
				if (IsExport2Excel)
				{
					if (!smartGridColumn.Visible)
						continue;
				}
				output.Write("<COL width=\"" + smartGridColumn.Width + "\" align=\"" + smartGridColumn.HorizontalAlign.ToString().ToLower() + "\" style=\"OVERFLOW:hidden;TEXT-OVERFLOW:ellipsis;" + (smartGridColumn.Visible ? string.Empty : "display:none;") + "\"");
				//数据汇总细化
				output.Write(" A=\"" + smartGridColumn.ColumnName + "\"");
				output.Write(" B=" + TypeConvert2(smartGridColumn.DataType) + "");
				output.Write(" C=\"" + smartGridColumn.Scale + "\"");

				if (smartGridColumn.Format.Length != 0)
				{
					output.Write(" T=\"" + smartGridColumn.Format + "\"");
				}
				if (smartGridColumn.FormatFunction.Length != 0)
				{
					output.Write(" L=\"" + smartGridColumn.FormatFunction + "\"");
				}
				if (smartGridColumn.NullText != null && smartGridColumn.NullText.Length != 0)
				{
					output.Write(" G=\"" + smartGridColumn.NullText + "\"");
				}
				if (smartGridColumn.AllowTotal)
				{
					output.Write(" P=true");
				}
				if (smartGridColumn.MonetaryAmountInWords)
				{
					output.Write(" Q=true");
				}
				output.Write(" />");
			}
			output.Write("</COLGROUP>");
			DataTable dataTable = dataSource as DataTable;
			output.Write("<TR HEIGHT=\"" + RowHeight + "\" class=\"" + TotalRowStyleName + "\">");
			foreach (SmartGridColumn smartGridColumn in cs)
			{
				if (IsExport2Excel)
				{
					if (!smartGridColumn.Visible)
						continue;
				}
				// A column without a total keeps a non-breaking space, so the cell still renders.
				string strValue = "<" + TDChildTag + ">&nbsp;</" + TDChildTag + ">";
				if (dataTable != null)
				{
					decimal d = 0;
					try
					{
						if (smartGridColumn.AllowTotal)
						{
							if (smartGridColumn.AllTotal == 0)
								d = Decimal.Parse(dataTable.Compute("sum([" + smartGridColumn.ColumnName + "])", string.Empty).ToString());
							else
								d = smartGridColumn.AllTotal;
							string tmpTotal = d.ToString("N" + smartGridColumn.Scale);
							// A negative total is coloured with NegativeFormatColor, and an empty
							// table keeps the blank cell.
							if (dataTable != null && dataTable.Rows != null && dataTable.Rows.Count == 0)
								strValue = "<" + TDChildTag + ">&nbsp;</" + TDChildTag + ">";
							else if (d >= 0)
								strValue = "<" + TDChildTag + ">" + tmpTotal + "</" + TDChildTag + ">";
							else
								strValue = "<" + TDChildTag + " style=\"color:" + NegativeFormatColor + ";\">" + tmpTotal + "</" + TDChildTag + ">";
						}
					}
					catch (System.Exception ex)
					{
					}
				}
				output.Write("<TD class=\"" + TotalCellStyleName + "\">" + strValue + "</TD>");
			}
			output.Write("</TR>");
			output.Write("</table>");
		}
		#endregion

		#region 渲染状态信息
		/// <summary>
		/// 渲染状态信息
		/// </summary>
		/// <param name="output"></param>
		private void RenderStatusHtml(HtmlTextWriter output)
		{
			// The toolbar cell is written only when adding or deleting is allowed, and it is
			// hidden when the grid is ReadOnly.
			output.Write("<table border=0  class=\"" + StatusBarStyleName + "\" style=\"border-top:1px solid;\"  cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" height=\"100%\">");
			output.Write("<tr>");
			if (this.AllowAdd || this.AllowDelete)
			{

				// Each image carries both its enabled and disabled URLs so the client can swap
				// between them. Its onclick calls the client object named by ClientID.
				output.Write("<td   nowrap style=\"border-right:1px solid;" + (ReadOnly ? "display:none" : string.Empty) + "\" id=\"" + base.ClientID + "_btnTD\"><IMG key='add' " + (this.AllowAdd ? string.Empty : " disabled ") + " title = '" + SR.GetString("LT_Add") + "' src=\"" + (this.AllowAdd ? WebResHelper.GetUrl(this, "add.gif", ResType.Img) : WebResHelper.GetUrl(this, "add_d.gif", ResType.Img)) + "\" enabledImg=\"" + WebResHelper.GetUrl(this, "add.gif", ResType.Img) + "\" disabledImg=\"" + WebResHelper.GetUrl(this, "add_d.gif", ResType.Img) + "\" style=\"border:1px solid\" onclick=\"javascript:" + this.ClientID + ".addRow();return false;\"    >&nbsp;");

				// Insert follows AllowAdd and delete follows AllowDelete. Cancel always starts
				// disabled.
				output.Write("<IMG key='insert' " + (this.AllowAdd ? string.Empty : " disabled ") + " title = '" + SR.GetString("LT_Insert") + "' src=\"" + (AllowAdd ? WebResHelper.GetUrl(this, "insert.gif", ResType.Img) : WebResHelper.GetUrl(this, "insert_d.gif", ResType.Img)) + "\" enabledImg=\"" + WebResHelper.GetUrl(this, "insert.gif", ResType.Img) + "\" disabledImg=\"" + WebResHelper.GetUrl(this, "insert_d.gif", ResType.Img) + "\" style=\"border:1px solid\" onclick=\"javascript:" + this.ClientID + ".insertRow();return false;\"    >&nbsp;<IMG  key=\"delete\" " + (this.AllowDelete ? string.Empty : " disabled ") + " title='" + SR.GetString("LT_Delete") + "' src=\"" + (AllowDelete ? string.Empty + WebResHelper.GetUrl(this, "delete.gif", ResType.Img) : WebResHelper.GetUrl(this, "delete_d.gif", ResType.Img)) + "\" enabledImg=\"" + WebResHelper.GetUrl(this, "delete.gif", ResType.Img) + "\" disabledImg=\"" + WebResHelper.GetUrl(this, "delete_d.gif", ResType.Img) + "\"  style=\"border:1px solid\"  onclick=\"javascript:" + this.ClientID + ".delRow();return false;\" >&nbsp;<IMG key=\"cancel\" disabled  title='" + SR.GetString("LT_Cancel") + "' src=\"" + WebResHelper.GetUrl(this, "cancel_d.gif", ResType.Img) + "\"  enabledImg=\"" + WebResHelper.GetUrl(this, "cancel.gif", ResType.Img) + "\" disabledImg=\"" + WebResHelper.GetUrl(this, "cancel_d.gif", ResType.Img) + "\" style=\"border:1px solid;\"   onclick=\"javascript:" + this.ClientID + ".delRestore();return false;\"></td>");
			}
			// The status cell draws a right border only when load-on-demand adds the loadStatus
			// cell after it.
			output.Write("<td   nowrap style=\"border-right:" + (this.AllowLoadOnDemand ? 1 : 0) + "px solid;padding-left:5px;\" width='100%' id=\"" + base.ClientID + "_status\" ><" + TDChildTag + "></" + TDChildTag + "></td>");
			if (this.AllowLoadOnDemand)
			{
				output.Write("<td   nowrap  style=\"padding-left:5px\"id=\"" + base.ClientID + "_loadStatus\"><" + TDChildTag + "></" + TDChildTag + "></td>");
			}
			output.Write("</tr>");
			output.Write("</table>");
		}
		#endregion
	}
}
