using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Syncfusion.Windows.Forms.Chart;

namespace BiQuad {
    public partial class MainForm : Form {
	
	/****************************************************************/
	/********     Start of checkbox related functions 	*************/
	/****************************************************************/

	// happens when a filter check box is clicked
	private void OnFilterCheckedStatusChanged(Object sender, EventArgs e) {

	    /*
	     * Summary:
	     *  Get the index of Filter which is getting checked
	     *
	     *  intFilterCheckCount holds the number of checked filters.
	     *  If the check box get selected then the number of checked
	     *  filters will get increased and if it gets deselected then the
	     *  number of checked filters will get decreased. If the number of
	     *  filters id equal to the total number of filters, then chkCheckAll
	     *  status check box will get selected 
	     */
			
	    int index = 0;

	    // The sender is matched by Name against chkFilterStatus, so index addresses the same
	    // filter in every per-filter array.
	    CheckBox chkSendObject = (CheckBox) sender;
		
	    for(int i = 0; i < intNoOfFilters; i++) {
		index = i;
		if(chkSendObject.Name == chkFilterStatus[i].Name)
		    break;
	    }
		
	    // intFilterCheckCount is kept incrementally. It stays correct only if every check change
	    // of a filter box passes through here.
	    if(chkFilterStatus[index].Checked) {
		intFilterCheckCount++;
	    }
	    else {
		intFilterCheckCount--;
	    }
	    // Keeps the check-all box true exactly when every filter is checked.
	    if(intFilterCheckCount == intNoOfFilters) 	{
		chkCheckAllStatus.Checked = true;
	    }
	    else {
		chkCheckAllStatus.Checked = false;
	    }
	}

	/****************************************************************/
	/********     End of checkbox related functions 		*************/
	/****************************************************************/
	/************** Start of All filter event hanlders ***************/
	/*****************************************************************/

	// happens when a Filter Combo Box is changed
	private void OnFilterTypeChanged(Object sender, EventArgs e) {
		    /*
	     * Summary:
	     *  Get the index of Filter type combo box which is selected
	     *  Depends on the selection the foreground color of all the 
	     *  text box like Frequency, Gain, etc., will get changed to black
	     *  and if some data is there in the text boxes the corresponding 
	     *  text will get cleared
	     */
			
	    ComboBox cmbbx = (ComboBox)sender;
		
	    int index=0;
	    // Combo boxes are named "filterType" plus their index, e.g. "filterType2" gives index 2.
	    // The loop stops at a match or at intNoOfFilters.
	    String findIndex = "filterType" + index;
	    while(!findIndex.Equals(cmbbx.Name) && index < intNoOfFilters){
		index = index + 1;
		findIndex = "filterType" + index;
	    }
		
	    if ((index==this.intPrevPtSelIndex)) {
		this.intPrevPtSelIndex=-1;
	    }
		
	    this.blnInitializedListCheckBoxes=false;
	    // DropDown lets the sub type combo show the blank Text assigned below.
	    // OnFilterSubTypeChanged switches it back to DropDownList once an item is picked.
	    this.cboFilterSubType[index].DropDownStyle=ComboBoxStyle.DropDown;

	    try {
		// Every parameter of this filter starts valid again under the new type. Stale validity
		// flags and colours from the previous type do not carry over.
		arrFrequencyValidity.SetValue(true,index);
		arrGainValidity.SetValue(true,index);
		arrBandwidthValidity.SetValue(true,index);
		arrQValidity.SetValue(true,index);
		arrPBRValidity.SetValue(true,index);

		arrFcText[index].ForeColor = Color.Black;
		arrGainText[index].ForeColor = Color.Black;
		arrBWText[index].ForeColor = Color.Black;
		arrQText[index].ForeColor = Color.Black;
		arrPbrText[index].ForeColor = Color.Black;
	    }
	    catch(Exception exp) {
		MessageBox.Show(exp.StackTrace);
	    }

	    // Case labels must match the combo box item strings exactly.
	    switch(cmbbx.SelectedItem.ToString()) {

				/* FilterType AllPass */

	    case "AllPass":
		arrFcText[index].Text = "";
		arrGainText[index].Text = "";
		arrBWText[index].Text = "";
		arrPbrText[index].Text = "";
		arrQText[index].Text = "";
		cboFilterSubType[index].Text = "";

		cboFilterSubType[index].Enabled = false;
		arrFcText[index].Enabled = false;
		arrGainText[index].Enabled = false;
		arrBWText[index].Enabled = false;
		arrQText[index].Enabled = false;
		arrPbrText[index].Enabled = false;
		break;

		/* FilterType EQ */

	    case "EQ": 
		cboFilterSubType[index].Text = "";
		arrFcText[index].Text = "";
		arrGainText[index].Text = "";
		arrBWText[index].Text = "";
		arrPbrText[index].Text = "";
		arrQText[index].Text = "";

		cboFilterSubType[index].Enabled = false;
		arrFcText[index].Enabled = true;
		arrGainText[index].Enabled = true;
		arrBWText[index].Enabled = true;
		arrQText[index].Enabled = true;
		arrPbrText[index].Enabled = false;
		break;

		/* FilterType Phase Shift , Notch */

	    case "Phase Shift":				
	    case "Notch": 
		arrFcText[index].Text = "";
		arrGainText[index].Text = "";
		arrBWText[index].Text = "";
		arrQText[index].Text = "";
		arrPbrText[index].Text = "";
		cboFilterSubType[index].Text = "";

		cboFilterSubType[index].Enabled = false;
		arrFcText[index].Enabled = true;
		arrGainText[index].Enabled = false;
		arrBWText[index].Enabled = true;
		arrQText[index].Enabled = true;
		arrPbrText[index].Enabled = false;				
		break;

		/* FilterType Treble Shelf , Bass Shelf */

	    case "Treble Shelf":
	    case "Bass Shelf": 
		arrFcText[index].Text = "";
		arrBWText[index].Text = "";
		arrGainText[index].Text = "";
		cboFilterSubType[index].Text = "";

		cboFilterSubType[index].Enabled = false;		
		arrFcText[index].Enabled = true;
		arrGainText[index].Enabled = true;
		arrBWText[index].Enabled = false;
		arrQText[index].Enabled = false;
		arrPbrText[index].Enabled = false;
		break;

	    case "Low Pass":
		arrFcText[index].Text = "";
		arrGainText[index].Text = "";
		arrBWText[index].Text = "";
		arrPbrText[index].Text = "";
		arrQText[index].Text = "";

		arrFcText[index].Enabled = true;
		arrGainText[index].Enabled = false;
		arrBWText[index].Enabled = false;
		cboFilterSubType[index].Enabled = true;
		// Low Pass always starts on the first sub type in the list.
		cboFilterSubType[index].SelectedIndex = 0;
		cboFilterSubType[index].Text = (String)cboFilterSubType[index].Items[cboFilterSubType[index].SelectedIndex];
	
		// These checks only disable Q and passband ripple. Q stays usable only for "Variable Q 2"
		// and ripple only for "Chebychev 2".
		if(cboFilterSubType[index].SelectedIndex != -1)
		{
		    if(cboFilterSubType[index].SelectedItem.ToString() != "Variable Q 2") {
			arrQText[index].Enabled = false;
		    }
	
		    if(cboFilterSubType[index].SelectedItem.ToString() != "Chebychev 2") {
			arrPbrText[index].Enabled = false;
		    }
		}
		break;

	    case "High Pass": 
		arrFcText[index].Text = "";
		arrGainText[index].Text = "";
		arrBWText[index].Text = "";
		arrPbrText[index].Text = "";
		arrQText[index].Text = "";

		arrFcText[index].Enabled = true;
		arrGainText[index].Enabled = false;
		arrBWText[index].Enabled = false;
		cboFilterSubType[index].Enabled = true;
		// High Pass always starts on the first sub type in the list.
		cboFilterSubType[index].SelectedIndex = 0;
		cboFilterSubType[index].Text = (String)cboFilterSubType[index].Items[cboFilterSubType[index].SelectedIndex];
	
		if(cboFilterSubType[index].SelectedIndex != -1)
		{
		    if(cboFilterSubType[index].SelectedItem.ToString() != "Variable Q 2") {
			arrQText[index].Enabled = false;
		    }
	
		    if(cboFilterSubType[index].SelectedItem.ToString() != "Chebychev 2") {
			arrPbrText[index].Enabled = false;
		    }
		}
		break;

		/* No Filter Selected */

	    default: 
		cboFilterSubType[index].Text = "";
		arrFcText[index].Text = "";
		arrFcText[index].Enabled = false;
		arrGainText[index].Enabled = false;
		arrGainText[index].Text = "";
		arrBWText[index].Enabled = false;
		arrBWText[index].Text = "";
		arrQText[index].Enabled = false;
		arrQText[index].Text = "";
		arrPbrText[index].Enabled = false;
		arrPbrText[index].Text = "";
		cboFilterSubType[index].Enabled = false;
		break;
	    }
	}

	/*****************************************************************/
	/************** End of All filter event hanlders *****************/
	/*****************************************************************/
		/*****************************************************************/
	/************** Start of Graph filter event hanlders *************/
	/*****************************************************************/

	// happens when a Filter Combo Box is changed in graph view
	private void OnGraphFilterTypeChanged(Object sender, EventArgs e) {
	    /*
	     * Summary:
	     *  Get the index of Filter type combo box which is selected
	     *  in the graph view
	     *  Depends on the selection the foreground color of all the 
	     *  text box like Frequency, Gain, etc., will get changed to black
	     *  and all text boxes which are not needed for the corresponding 
	     *  filter like passband ripple, etc., will get disabled
	     *  
	     */
			
	    blnGraphFrequencyValidity = true;
	    blnGraphGainValidity = true;
	    blnGraphBandwidthValidity = true;
	    blnGraphQvalidity = true;
	    blnInitializedListCheckBoxes = false;
		
	    // Any type change in the graph view, including a rejected AllPass, marks graph data as
	    // edited.
	    blnMadechangestoFilterDatainGraph = true;
	    cboGraphFilterType.DropDownStyle = ComboBoxStyle.DropDownList;

	    if(cboGraphFilterType.SelectedItem.ToString()=="AllPass") {
		// The label shows a 1-based filter number, e.g. "3" is array index 2.
		int index = Convert.ToInt32(lblGraphFilterNo.Text) - 1;

		/* To remove the exception message that occurs when moving the point 
		 * in the graph control from AllPass to other filters */

		chartControl1.Redraw(false);
		chartControl2.Redraw(false);
		chartControl3.Redraw(false);
		MessageBox.Show("Filter can not be changed to AllPass in graph view." +
		    "\nIf required, please change it from filter data tab",
		    "Filter Creation Tool Message");
					
		// Must be set before SelectedIndex changes below, so a re-entrant call sees it.
		blnGraphAllPassSelected = true;

		// If setting SelectedIndex raises this handler again, blnGraphAllPassSelected makes that
		// nested call skip the switch below. The values restored here are then not cleared, and
		// the nested call resets the flag at its end.
		cboGraphFilterType.SelectedIndex = cboFilterType[index].SelectedIndex;

		// The remaining graph fields mirror the data-tab filter, so the graph view matches the
		// type it was reverted to.
		if(cboFilterSubType[index].Enabled) {
		    cboGraphFilterSubType.Enabled = true;
		    cboGraphFilterSubType.SelectedText = cboFilterSubType[index].SelectedText;
		    cboGraphFilterSubType.SelectedIndex = cboFilterSubType[index].SelectedIndex;
		}
		else {
		    cboGraphFilterSubType.Enabled = false;
		    cboGraphFilterSubType.Text = "";
		}

		txtGraphFrequency.Text = arrFcText[index].Text;
		if(arrGainText[index].Enabled) {
		    txtGraphGain.Enabled = true;
		    txtGraphGain.Text = arrGainText[index].Text;
		}
		else {
		    txtGraphGain.Enabled = false;
		}

		if(arrBWText[index].Enabled) {
		    txtGraphBW.Enabled = true;
		    txtGraphBW.Text = arrBWText[index].Text;
		}
		else {
		    txtGraphBW.Enabled = false;
		}

		if(arrQText[index].Enabled) {
		    txtGraphQ.Enabled = true;
		    txtGraphQ.Text = arrQText[index].Text;
		}
		else {
		    txtGraphQ.Enabled = false;
		}
		return;
	    }

	    if(blnGraphAllPassSelected==false) {
		cboGraphFilterSubType.DropDownStyle = ComboBoxStyle.DropDown;

		try {

		    switch(cboGraphFilterType.SelectedItem.ToString()) 	{

			/* ComboBox of FilterType LowPass */

		    case "Low Pass":
			txtGraphBW.Text = "";		
			txtGraphQ.Text = "";
			cboGraphFilterSubType.Text = "";
			txtGraphFrequency.Text = "";
			txtGraphGain.Text = "";

			txtGraphBW.Enabled = false;
			txtGraphGain.Enabled = false;
			txtGraphFrequency.Enabled = true;
			cboGraphFilterSubType.Enabled = true;

			cboGraphFilterSubType.SelectedText = "";
			// Low Pass in the graph view always starts on the first sub type.
			cboGraphFilterSubType.SelectedIndex = 0;
			cboGraphFilterSubType.SelectedItem = cboGraphFilterSubType.Items[cboGraphFilterSubType.SelectedIndex];
			cboGraphFilterSubType.Refresh();
			break;

			/* ComboBox of FilterType HighPass */

		    case "High Pass":
			txtGraphBW.Text = "";
			txtGraphQ.Text = "";
			cboGraphFilterSubType.Text = "";
			txtGraphFrequency.Text = "";
			txtGraphGain.Text = "";

			txtGraphBW.Enabled = false;
			txtGraphGain.Enabled = false;
			txtGraphFrequency.Enabled = true;
			cboGraphFilterSubType.Enabled = true;

			cboGraphFilterSubType.SelectedText = "";
			// High Pass in the graph view always starts on the first sub type.
			cboGraphFilterSubType.SelectedIndex = 0;
			cboGraphFilterSubType.SelectedItem = cboGraphFilterSubType.Items[cboGraphFilterSubType.SelectedIndex];
			cboGraphFilterSubType.Refresh();
			break;

			/* ComboBox of FilterType EQ */

		    case "EQ":
			cboGraphFilterSubType.Enabled = false;
			cboGraphFilterSubType.Text = "";
			txtGraphFrequency.Enabled = true;
			txtGraphFrequency.Text = "";
			txtGraphGain.Enabled = true;
			txtGraphGain.Text = "";
			txtGraphBW.Enabled = true;
			txtGraphBW.Text = "";
			txtGraphQ.Enabled = false;
			txtGraphQ.Text = "";
			break;

			/* ComboBox of FilterType PhaseShift, Notch */

		    case "Phase Shift":
		    case "Notch":
			txtGraphBW.Text = "";
			txtGraphQ.Text = "";
			cboGraphFilterSubType.Text = "";
			txtGraphFrequency.Text = "";
			txtGraphGain.Text = "";

			cboGraphFilterSubType.Enabled = false;
			txtGraphFrequency.Enabled = true;
			txtGraphGain.Enabled = false;
			txtGraphBW.Enabled = true;
			txtGraphQ.Enabled = false;
			break;

			/* ComboBox of FilterType Shelf */

		    case "Treble Shelf":
		    case "Bass Shelf":
			txtGraphBW.Text = "";
			txtGraphQ.Text = "";
			cboGraphFilterSubType.Text = "";
			txtGraphFrequency.Text = "";
			txtGraphGain.Text = "";
			cboGraphFilterSubType.Enabled = false;
			txtGraphFrequency.Enabled = true;
			txtGraphGain.Enabled = true;
			txtGraphBW.Enabled = false;
			txtGraphQ.Enabled = false;
			break;

			/* Default sub filter combobox and all combo boxes are clearned*/

		    default:
			cboGraphFilterSubType.DropDownStyle = ComboBoxStyle.DropDown;
			cboGraphFilterSubType.Text="";
			txtGraphGain.Enabled=false;
			txtGraphFrequency.Enabled = false;
			txtGraphBW.Enabled=false;
			txtGraphBW.Text="";
			txtGraphQ.Enabled=false;
			txtGraphQ.Text="";
			txtGraphQ.Enabled=false;
			cboGraphFilterSubType.Enabled = false;
			break;
		    }
				
		    /* Refresh combo boxes */
		    cboGraphFilterType.Refresh();
		    cboGraphFilterSubType.Refresh();
		    txtGraphFrequency.Refresh();
		    txtGraphGain.Refresh();
		    txtGraphBW.Refresh();
		    txtGraphQ.Refresh();
		} /* End Of try */
		catch(Exception ex) {
		    MessageBox.Show(ex.Message + ex.StackTrace, "Filter Creation Tool Message");
		}			
	    }
	    // Cleared after every call that is not for AllPass, so the flag only ever suppresses the
	    // one call raised while reverting the selection.
	    blnGraphAllPassSelected = false;
	}
	/*****************************************************************/
	/************** End of Graph filter event hanlders ***************/
	/*****************************************************************/
	/****************************************************************/
	/***** Start of All filter sub type event handler ***************/
	/****************************************************************/

	// happens when a Filter Sub Type Combo Box is changed
	private void OnFilterSubTypeChanged(Object sender, EventArgs e) {
		
	    /*
	     * Summary:
	     *  Get the index of Sub Filter type combo box which is selected
	     *  Depends on the selection the foreground color of all the 
	     *  text box like Frequency, Gain, etc., will get changed to black
	     *  and all other text boxes are cleared if data is available
	     *  and disabled
	     */

	    ComboBox cmbbx = (ComboBox)sender;

	    int index=0;
	    // Same naming rule as OnFilterTypeChanged, with the prefix "filterSubType".
	    String findIndex = "filterSubType" + index;
	    while(!findIndex.Equals(cmbbx.Name) && index < intNoOfFilters){
		index = index + 1;
		findIndex = "filterSubType" + index;
	    }
	    // Once an item is chosen, the combo is no longer free-text editable.
	    cmbbx.DropDownStyle=ComboBoxStyle.DropDownList;

	    arrFrequencyValidity.SetValue(true,index);
	    arrGainValidity.SetValue(true,index);
	    arrBandwidthValidity.SetValue(true,index);
	    arrQValidity.SetValue(true,index);
	    arrPBRValidity.SetValue(true,index);

	    arrFcText[index].ForeColor = Color.Black;
	    arrGainText[index].ForeColor = Color.Black;
	    arrBWText[index].ForeColor = Color.Black;
	    arrQText[index].ForeColor = Color.Black;
	    arrPbrText[index].ForeColor = Color.Black;

	    switch(cmbbx.SelectedItem.ToString()) 	{

			/* FilterSubType Chebychev 2 */

	    case "Chebychev 2":
		arrQText[index].Text="";
		arrPbrText[index].Text="";
		arrFcText[index].Text="";
		arrFcText[index].Enabled = true;
		arrPbrText[index].Enabled = true;
		arrQText[index].Enabled = false;
		break;

		/* FilterSubType Variable Q-2 */

	    case "Variable Q 2":
		arrQText[index].Text="";
		arrPbrText[index].Text="";
		arrFcText[index].Text="";
		arrFcText[index].Enabled = true;
		// ReadOnly persists on the same text box, so it must be cleared here after Butterworth 2
		// or Bessel 2 has set it.
		arrQText[index].ReadOnly = false;
		arrQText[index].Enabled = true;
		arrPbrText[index].Enabled = false;
		break;

		/* FilterSubType Butterworth 1 */

	    case "Butterworth 1": 
		arrPbrText[index].Text="";
		arrQText[index].Text="";
		arrFcText[index].Text="";
		arrFcText[index].Enabled = true;
		arrQText[index].Enabled = false;
		arrPbrText[index].Enabled = false;
		break;

		/* FilterSubType Butterworth 2 */

	    case "Butterworth 2":
		arrPbrText[index].Text="";
		arrQText[index].Text="0.707";
		arrPbrText[index].Enabled = false;
		arrFcText[index].Enabled = true;
		arrFcText[index].Text="";
		arrQText[index].Enabled = true;
		// Q is fixed for this subtype. It is kept Enabled but ReadOnly, so the value is shown,
		// passes the empty-field check in SaveFilter, and cannot be edited.
		arrQText[index].ReadOnly = true;
		break;

		/* FilterSubType Bessel 2 */

	    case "Bessel 2":
		arrPbrText[index].Text="";
		arrQText[index].Text="0.58";
		arrFcText[index].Text="";
		arrFcText[index].Enabled = true;
		arrPbrText[index].Enabled = false;
		arrQText[index].Enabled = true;
		arrQText[index].ReadOnly = true;
		break;
		

	    default:
		arrPbrText[index].Text="";
		arrQText[index].Text="";
		arrFcText[index].Text="";
		arrFcText[index].Enabled = true;
		arrPbrText[index].Enabled = false;
		arrQText[index].Enabled = false;
		break;
	    }
	}
	/****************************************************************/
	/****** End of All filter sub type event handler ****************/
	/****************************************************************/
	/******* Start of Graph filter sub type event handler ***********/
	/****************************************************************/

	// happens when a Graph Filter Sub Type Combo Box is changed
	private void OnGraphFilterSubTypeChanged(Object sender, EventArgs e) {
		
	    blnMadechangestoFilterDatainGraph = true;
	    cboGraphFilterSubType.DropDownStyle=ComboBoxStyle.DropDownList;

	    /*
	     * Summary:
	     *  Get the index of Sub Filter type combo box which is selected
	     *  Depends on the selection the foreground color of all the 
	     *  text box like Frequency, Gain, etc., will get changed to black
	     *  and all other text boxes are cleared and disabled appropriately
	     */				
	    switch(cboGraphFilterSubType.SelectedItem.ToString()) 	{

		    /* FilterType Chebychev 2 */

	    case "Chebychev 2":
		txtGraphQ.Text="";
		txtGraphFrequency.Text="";
		txtGraphFrequency.Enabled = true;
		txtGraphQ.Enabled = false;
		break;

		    /* FilterType Variable Q2 */

	    case "Variable Q 2":
		txtGraphQ.Text="";
		txtGraphFrequency.Text="";
		txtGraphFrequency.Enabled = true;
		// ReadOnly persists across subtype changes, so it must be cleared after Butterworth 2 or
		// Bessel 2.
		txtGraphQ.ReadOnly = false;
		txtGraphQ.Enabled = true;
		break;

		    /* FilterType Butterworth 1 */

	    case "Butterworth 1":
		txtGraphQ.Text="";
		txtGraphFrequency.Text="";
		txtGraphFrequency.Enabled = true;
		txtGraphQ.Enabled = false;
		break;

		    /* FilterType Butterworth 2 */

	    case "Butterworth 2":
		txtGraphFrequency.Text="";
		txtGraphQ.Text = "0.707";
		txtGraphFrequency.Enabled = true;
		txtGraphQ.Enabled = true;
		txtGraphQ.ReadOnly = true;
		break;

		    /* FilterType Bessel 2 */

	    case "Bessel 2":
		txtGraphQ.Text = "0.58";
		txtGraphFrequency.Text="";
		txtGraphFrequency.Enabled = true;
		txtGraphQ.Enabled = true;
		txtGraphQ.ReadOnly = true;
		break;

	    default:
		txtGraphQ.Text="";
		txtGraphFrequency.Text="";
		txtGraphFrequency.Enabled = true;
		txtGraphQ.Enabled = false; 
		break;
	    }

	    /* Refresh the combo boxes */

	    cboGraphFilterSubType.Refresh();
	    txtGraphFrequency.Refresh();
	    txtGraphGain.Refresh();
	    txtGraphBW.Refresh();
	    txtGraphQ.Refresh();
	}
	/****************************************************************/
	/******* End of Graph filter sub type event handler ***********/
	/****************************************************************/
	/*********** Start of filter data change event handlers **********/
	/*****************************************************************/

	// Happens when Frequency Text Box is changed
	private void Frequency_TextChanged(object sender, EventArgs e) {
		
	    /*
	     * Summary:
	     *  Get the index of text box and check whether the values are changed or 
	     *  not and if the changes are made then it will set recalcFilter to true
	     *  and mark the flag blnFilterDataEdit as true which indictates that
	     *  filter data is edited.
	     */

	    int index;
	    /* get control name*/
	    TextBox t=(TextBox)sender;
	    String strIndex;
	    // The control name is a 6-character prefix followed by the filter index, e.g. a suffix of
	    // "3" gives index 3. Convert.ToInt32 throws FormatException if a renamed control breaks
	    // this pattern.
	    strIndex = t.Name.Substring(6);
	    index = Convert.ToInt32(strIndex);

	    // Edits only request recalculation once OK or Apply has been clicked. Before that, each
	    // edit explicitly marks this filter as not needing it.
	    if(blnOkOrApplyClicked) {
		arrRecalculateFilter[index] = true;   
	    }
	    else {
		arrRecalculateFilter[index] = false;   
	    }
	    blnFilterDataEdit = true;
	}

	// Happens when Gain Text Box is changed
	private void Gain_TextChanged(object sender, EventArgs e) {
		
	    /*
	     * Summary:
	     *  Will do the same work as Frequency_TextChanged() 
	     */

	    int index;
	    /* get control name*/
	    TextBox t=(TextBox)sender;
	    String strIndex;
	    // Same naming rule as Frequency_TextChanged, with an 8-character prefix.
	    strIndex = t.Name.Substring(8);
	    index = Convert.ToInt32(strIndex);
		
	    if(blnOkOrApplyClicked) {
		arrRecalculateFilter[index] = true;
	    }
	    else {
		arrRecalculateFilter[index] = false;   
	    }
	    blnFilterDataEdit = true;
	}

	// Happens when Bandwidth Text Box is changed
	private void Bandwidth_TextChanged(object sender, EventArgs e) {
		
	    /*
	     * Summary:
	     *  Will do the same work as Frequency_TextChanged() 
	     */
		
	    int index;
	    /* get control name*/
	    TextBox t=(TextBox)sender;
	    String strIndex;
	    // Same naming rule as Frequency_TextChanged, with a 6-character prefix.
	    strIndex = t.Name.Substring(6);
	    index = Convert.ToInt32(strIndex);
	    double numBW,numF;

	    if( arrQText[index].Enabled && arrBWText[index].Text != String.Empty && 
		arrFcText[index].Text != String.Empty && double.TryParse(arrBWText[index].Text,out numBW) && 
		double.TryParse(arrFcText[index].Text,out numF)) {
		// Q is derived as frequency over bandwidth, e.g. 1000 / 200 gives "5". Writing Q raises
		// Q_TextChanged, which writes 1000 / 5 = "200" back. The text is unchanged, so no further
		// event fires and the chain stops. A bandwidth of 0 gives an infinite quotient rather than
		// an exception, because this is double division.
		arrQText[index].Text = ((numF/numBW)).ToString();
	    }

	    if(blnOkOrApplyClicked) {
		arrRecalculateFilter[index] = true;
	    }
	    else {
		arrRecalculateFilter[index] = false;   
	    }
	    blnFilterDataEdit = true;
	}

	// Happens when Q Text Box is changed
	private void Q_TextChanged(object sender, EventArgs e) {

	    /*
	     * Summary:
	     *  Will do the same work as Frequency_TextChanged() 
	     */

	    int index;
	    /* get control name*/

	    TextBox t=(TextBox)sender;
	    String strIndex;
	    // Same naming rule as Frequency_TextChanged, with a 5-character prefix.
	    strIndex = t.Name.Substring(5);
	    index = Convert.ToInt32(strIndex);
	    double numQ, numF;

	    if(arrBWText[index].Enabled && arrQText[index].Text != String.Empty &&
		arrFcText[index].Text != String.Empty && double.TryParse(arrQText[index].Text, out numQ) &&
		double.TryParse(arrFcText[index].Text,out numF)) {
		// Inverse of the bandwidth handler: bandwidth is frequency over Q, e.g. 1000 / 5 gives
		// "200". It only runs when the bandwidth box is enabled, so subtypes with a fixed,
		// read-only Q never overwrite a disabled bandwidth.
		arrBWText[index].Text = ((numF / numQ)).ToString();
	    }
	    if(blnOkOrApplyClicked) {
		arrRecalculateFilter[index] = true;
	    }
	    else {
		arrRecalculateFilter[index] = false;
	    }
	    blnFilterDataEdit = true;
	}

	// Happens when Passband Ripple Text Box is changed
	private void PBR_TextChanged(object sender, System.EventArgs e) {

	    /*
	     * Summary:
	     *  Will do the same work as Frequency_TextChanged() 
	     */

	    int index;
	    /* get control name*/
	    TextBox t=(TextBox)sender;
	    String strIndex;
	    // Same naming rule as Frequency_TextChanged, with a 7-character prefix.
	    strIndex = t.Name.Substring(7);
	    index = Convert.ToInt32(strIndex);

	    if(blnOkOrApplyClicked) {
		arrRecalculateFilter[index] = true;
	    }
	    else {
		arrRecalculateFilter[index] = false;  
	    }
	    blnFilterDataEdit = true;
	}
	/*****************************************************************/
	/************* End of filter data change event handlers **********/
	/*****************************************************************/
	
	/****************************************************************/
	/******* Start of filter data file save and load functions ***********/
	/****************************************************************/
			
	private void OnFilterDataSave(object sender, EventArgs e) {
		
	    /*
	     * Summary:
	     *  Call SaveFilter()
	     */
	    SaveFilter();

	}
		
	// will save all filter datas to an xml "EQ" file 
	private void SaveFilter()
	{
	    /*
	     * Summary:
	     *  If a filter no is selected, then save it to a specified file in XML
	     *  format else display a message box saying that no filter is selected
	     */

	    /* Validate number of filters which has a filter type selected */

	    int filtersAvailable = 0;
	    int index;
	    for(index = 0; index < intNoOfFilters; index++)
	    {
		// Only filters with a selected type count. Their number also sets the file extension, e.g.
		// 3 filters give ".3EQ".
		if(cboFilterType[index].SelectedIndex != -1)
		    filtersAvailable++;
	    }
	    if(filtersAvailable==0) {
		MessageBox.Show("No Filter is available to save. Please select atleast one filter","BiQuad Message");
		return;
	    }

	    // Every enabled parameter box must be filled. Filters without a type have all boxes
	    // disabled, so they pass. The message uses the 1-based filter number.
	    for(index=0; index < intNoOfFilters; index++)
	    {
		if((arrFcText[index].Enabled && arrFcText[index].Text=="")||
		    (arrGainText[index].Enabled && arrGainText[index].Text=="")||
		    (arrBWText[index].Enabled && arrBWText[index].Text=="")||
		    (arrQText[index].Enabled && arrQText[index].Text=="")||
		    (arrPbrText[index].Enabled && arrPbrText[index].Text==""))
		{
		    MessageBox.Show("All parameters must be entered for the filter :" + (index+1).ToString(), "Filter Parameter Error");
		    return;
		}		
	    }

	    SaveFileDialog fdlg = new SaveFileDialog();

	    fdlg.ValidateNames = true;
	    fdlg.InitialDirectory = ".";
	    fdlg.AddExtension = true;
	    fdlg.Filter = "EQ File|*.*EQ";
	    string strExt = filtersAvailable.ToString();
	    fdlg.DefaultExt = "." + strExt + "EQ";

	    if( fdlg.ShowDialog() == DialogResult.OK) 
	    {
		if(fdlg.FileName=="") {
		    fdlg.FileName = lblFilterName.ToString();
		}
		// Names not already ending in "EQ" get the default extension appended.
		if(!fdlg.FileName.EndsWith("EQ")) {
		    fdlg.FileName=fdlg.FileName+"." + fdlg.DefaultExt ; //Extension
		}
		// Create an XML file using XmlTextWriter and write to it.
		XmlTextWriter textWriter = null;
		try
		{
		    textWriter = new XmlTextWriter(fdlg.FileName,System.Text.Encoding.UTF8);
		    textWriter.Formatting = System.Xml.Formatting.Indented;
				
		    /* Filter Setup Start tag*/
		    textWriter.WriteStartDocument();        
		    String strElement = "BiQuadGUIFilter";        
		    textWriter.WriteStartElement(strElement);

		    /* Write the filter nameFilter Setup Parameters*/
		    textWriter.WriteElementString("FilterName",lblFilterName.Text); //Name
		    textWriter.WriteElementString("FiltersSaved", filtersAvailable.ToString());

		    /* Write filter values for each filter index*/
		    textWriter.WriteStartElement("FilterInfo");
		    int cntr;
		    // Elements are numbered Filter1, Filter2, ... over filters that have a type only,
		    // skipping empty slots. A file saved from slots 0 and 3 therefore loads into slots 0
		    // and 1.
		    for(index=0, cntr=1;index< intNoOfFilters; index++) {
			if(cboFilterType[index].SelectedIndex != -1)
			{
			    strElement = "Filter";
			    strElement += cntr.ToString();
			    textWriter.WriteStartElement(strElement); //index			

			    textWriter.WriteElementString("FilterChecked",chkFilterStatus[index].Checked.ToString());
			    textWriter.WriteElementString("FilterType",cboFilterType[index].SelectedItem.ToString());
			    // A filter without a sub type is written as an empty FilterSubType, which the
			    // loader treats as a disabled sub type.
			    if(cboFilterSubType[index].SelectedIndex == -1) {
				textWriter.WriteElementString("FilterSubType","");
			    }
			    else {
				textWriter.WriteElementString("FilterSubType",cboFilterSubType[index].SelectedItem.ToString());
			    }
			    textWriter.WriteElementString("Frequency",arrFcText[index].Text);
			    textWriter.WriteElementString("Gain",arrGainText[index].Text);
			    textWriter.WriteElementString("BandWidth",arrBWText[index].Text);
			    textWriter.WriteElementString("Q",arrQText[index].Text);
			    textWriter.WriteElementString("PassBandRipple",arrPbrText[index].Text);
			    cntr++;
			    textWriter.WriteEndElement();//filter index
			}
		    }
		    // Written inside FilterInfo, after the filters. OnFilterDataLoad reads it at this same
		    // position.
		    textWriter.WriteElementString("CheckedAllStatus",this.chkCheckAllStatus.Checked.ToString());
		    textWriter.WriteEndElement();// filter values end
		    
		    /* BiQuad Setup End tag*/
		    textWriter.WriteEndElement();  		    
		}
		catch(ArgumentException exp)
		{
		    MessageBox.Show(exp.Message, "BiQuad Message");
		}
		catch(InvalidOperationException exp)
		{
		    MessageBox.Show(exp.Message,"BiQuad Message");
		}
		catch(IOException exp)
		{
		    MessageBox.Show(exp.Message,"BiQuad Message");
		}
		catch(UnauthorizedAccessException exp)
		{
		    MessageBox.Show(exp.Message,"BiQuad Message");
		}
		finally
		{
		    if(textWriter != null)
			textWriter.Close();
		}
	    }     
	}
	
	// Loads the filter parameter values from an XML 'EQ' file when 'load' option is 
	// selected from the filter menu 
	private void OnFilterDataLoad(object sender, System.EventArgs e) {					
	    /*
	     * Summary:
	     *  Get the file name the user wants to load and read from XML file
	     *  and assign all the values to appropriate coltrols.
	     *  If the number of filters saved is less than or equal to the numberof
	     *  filters available in the controls then load the values else display 
	     *  an error message
	     */
	    blnFileLoaded = true;

	    /* Declarations */
	    XmlTextReader textReader=null;
	    int noOfFilters;	/* The number of filters read from XML file */

	    OpenFileDialog fDlg = new OpenFileDialog();
	    fDlg.InitialDirectory = ".";
	    fDlg.Filter = "EQ File|*.*EQ" ; //Extension


	    if( fDlg.ShowDialog() == DialogResult.OK) 
	    {
		try
		{
		    textReader = new XmlTextReader(fDlg.FileName);
		    // A file containing a DTD raises XmlException, which is reported by the handler below.
		    textReader.DtdProcessing = DtdProcessing.Prohibit;

		    /* Move to the first element */
		    textReader.ReadStartElement();

		    /* Retrieve the data */

		    lblFilterName.Text = textReader.ReadElementString("FilterName");
		    String strNoOfFilters = textReader.ReadElementString("FiltersSaved");
		    noOfFilters = Convert.ToInt32(strNoOfFilters);
		    // Files with more filters than available slots are rejected before any filter slot is
		    // changed.
		    if(intNoOfFilters < noOfFilters) {
			String error = "The file you tried to load has too many filters defined.  The number of filters defined in this file is " + 
			    strNoOfFilters + ".\nPlease select a file that has fewer filters or change your setup to allow more filters as needed.";
			MessageBox.Show(error,"BiQuad Message");
			textReader.Close();
			return;
		    }
		    textReader.ReadStartElement("FilterInfo");
		    {
			String str;
			int cntr;

			// Reads must follow the exact element order written by SaveFilter. ReadStartElement
			// and ReadElementString check names in sequence, and any mismatch throws XmlException.
			for(cntr=1; cntr <= noOfFilters; cntr++) {
			    str = "Filter" + cntr.ToString();
			    textReader.ReadStartElement(str);				   
			    // File elements are 1-based; cntr-1 is the slot index.
			    this.chkFilterStatus[cntr-1].Checked = Convert.ToBoolean(textReader.ReadElementString("FilterChecked"));
			    // The type and sub type are assigned before the parameter boxes. If these
			    // assignments raise the type handlers, those clear the text boxes, and the values
			    // read below would otherwise be wiped.
			    this.cboFilterType[cntr-1].SelectedItem = textReader.ReadElementString("FilterType");
			    String strText = textReader.ReadElementString("FilterSubType");
			    if(strText=="") {
				cboFilterSubType[cntr-1].Enabled = false;
				cboFilterSubType[cntr-1].SelectedItem = strText;
			    }
			    else {
				cboFilterSubType[cntr-1].Enabled = true;
				cboFilterSubType[cntr-1].SelectedItem = strText;
			    }

			    arrFcText[cntr-1].Text = textReader.ReadElementString("Frequency");
			    // An empty saved value disables the box. A non-empty value keeps the enabled state
			    // left by the type handlers.
			    if(arrFcText[cntr-1].Text=="") {
				arrFcText[cntr-1].Enabled = false;
			    }
			    else {
				arrFcText[cntr-1].Focus();
			    }

			    arrGainText[cntr-1].Text = textReader.ReadElementString("Gain");
			    if(arrGainText[cntr-1].Text=="") {
				arrGainText[cntr-1].Enabled = false;
			    }
			    else {
				arrGainText[cntr-1].Focus();
			    }

			    arrBWText[cntr-1].Text = textReader.ReadElementString("BandWidth");
			    if(arrBWText[cntr-1].Text=="") {
				arrBWText[cntr-1].Enabled = false;
			    }
			    else {
				arrBWText[cntr-1].Focus();
			    }

			    arrQText[cntr-1].Text = textReader.ReadElementString("Q");
			    if(arrQText[cntr-1].Text=="") {
				arrQText[cntr-1].Enabled = false;
			    }
			    else {
				arrQText[cntr-1].Focus();
			    }

			    arrPbrText[cntr-1].Text = textReader.ReadElementString("PassBandRipple");
			    if(arrPbrText[cntr-1].Text=="") {
				arrPbrText[cntr-1].Enabled = false;
			    }
			    else {
				arrPbrText[cntr-1].Focus();
			    }			

			    textReader.ReadEndElement();			
			}			
		    }
			
		    // Read after all per-filter check boxes are set, so the saved value overrides whatever
		    // the check-all box was left at by those changes. Like the writer, it sits inside
		    // FilterInfo after the last filter.
		    this.chkCheckAllStatus.Checked = Convert.ToBoolean(textReader.ReadElementString("CheckedAllStatus"));
		    textReader.ReadEndElement();
		}
		catch(XmlException exp)
		{
		    MessageBox.Show(exp.Message,"BiQuad Message");
		}
		finally
		{
		    textReader.Close();
		}
	    }
	    else{
		blnFileLoaded = false;
	    }
	    blnFileLoaded = false;
	}
    }
}
