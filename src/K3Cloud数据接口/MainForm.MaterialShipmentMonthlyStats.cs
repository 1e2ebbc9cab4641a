/*
 * Logs in to the K3Cloud Web API with the server and credentials held in SessionState, runs one
 * bill query, lays the returned records into resultGrid and exports that grid to Excel. Control
 * runs straight through in one pass: login check, request JSON, query, record loop, header row,
 * row numbering, export, then a message box when the export reports success. Records are merged
 * into one grid row for each run of consecutive records that share the same first value, so the
 * order of the query result decides the grouping. Only num6 (the current grid row) and cellOne
 * (the previous first value) carry state between loop passes, and resultGrid is the only thing
 * changed.
 */
using System;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using System.Collections.Generic;
using App.Records;
namespace K3Cloud数据接口 {
    //主窗体
    public partial class MainForm : System.Windows.Forms.Form {
        /// <summary>
        /// Click handler that does all of the work synchronously, so the form waits until the
        /// login, the query and the Excel export have all finished; no exception is caught here.
        /// </summary>
        private void OnExportButtonClick(object e, EventArgs o) {
            // A new client is built on every click from SessionState.ServerUrl, so a changed
            // server address in SessionState takes effect on the next click.
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            // The login must succeed on this same client before ExecuteBillQuery below is called
            // on it; the reply comes back as a JSON string.
            string r1 = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            // JObject.Parse throws a JsonReaderException when the reply is not a JSON object, and
            // nothing here catches it.
            JToken jt=JObject.Parse(r1);
            // The login outcome is read as an integer from the LoginResultType property of the
            // reply.
            int result = jt["LoginResultType"].Value<int>();
            // Only a result of 1 goes on to the query; any other value ends the handler with no
            // message and leaves the grid as it was.
            if (result==1) {
                // Seven comma-separated field keys; the loop below reads seven values from each
                // record, list1[0] through list1[6], so adding or removing a key shifts those
                // indexes.
                string strData1 = "FMaterielId.FNumber,FMaterielId.FName,FMaterielId.FSpecification,FMaterielId.FATPOrderNo,FCreateDate,FAuditDate,FLeaveQty";
                // Left empty, as is strData3 below; both are sent as empty strings in the request.
                string strData2 = "";
                string strData3 = "";
                // Sorts by FBILLNO descending, which decides the order of records and so which
                // consecutive records are merged into one grid row.
                string strData4 = "FBILLNO DESC";
                // These three zeros are sent unchanged as TopRowCount, StartRow and Limit.
                int num5 = 0;
                int limitStart = 0;
                int limitCount = 0;
                // The request is a flat JSON object with seven keys, filled from the variables
                // above in this order.
                JObject jb = new JObject();
                jb.Add("FormId", strData1);
                jb.Add("FieldKeys", strData2);
                jb.Add("FilterString", strData3);
                jb.Add("OrderString", strData4);
                jb.Add("TopRowCount", num5);
                jb.Add("StartRow", limitStart);
                jb.Add("Limit", limitCount);
                // Formatting.None serializes the object on one line with no indentation before it
                // is handed to the query call.
                string strParam = jb.ToString(Formatting.None);
                // Each inner list is one record whose values are read by position below.
                List<List<object>> result1 = client.ExecuteBillQuery(strParam);
                // Row 0 is kept for the headers written after the loop, so N records need N + 1
                // rows; with 3 records the grid gets rows 0 to 3 even if grouping fills only rows
                // 1 and 2.
                resultGrid.Rows = result1.Count + 1;//表格行数加1
                resultGrid.Cols = 27;//表格列数为27
                // An empty cellOne marks that no previous first value has been seen yet, which
                // sends the first record into the first branch.
                string cellOne = "";
                // num6 starts at 0 and is incremented before any write, so the first data row is
                // row 1 and row 0 stays free for the headers.
                int num6 = 0;
                // Each record takes exactly one of three branches: first record, same first value
                // as the previous record, or a new first value.
                for (int i = 0; i < result1.Count; i++) {
                    List<object> list1 = result1[i];
                    // Also taken by any later record whose predecessor had an empty first value,
                    // because cellOne is then empty again, so such a record opens a new grid row.
                    if (cellOne=="") {
                        num6++;
                        // These direct (string) casts throw InvalidCastException for a value that
                        // is not a string, while a null value passes the cast and writes a null
                        // text.
                        resultGrid.Cell(num6, 1).Text =(string)list1[0];
                        cellOne =(string)list1[0];
                        resultGrid.Cell(num6, 2).Text =(string)list1[1];
                        resultGrid.Cell(num6, 3).Text =(string)list1[2];
                        resultGrid.Cell(num6, 4).Text =(string)list1[3];
                        // Convert.ToString accepts any value type, unlike the casts around it;
                        // only an exact match on this string clears column 5, and column 5 is
                        // never given any other text in this method.
                        if (Convert.ToString(list1[4]) =="1753-01-01" ) {
                            resultGrid.Cell(num6, 5).Text ="";
                        }
                    }
                    else if ((string)list1[0]==cellOne) {
                        // Same first value as the previous record: num6 is not advanced, so
                        // columns 1 to 4 of the current grid row are overwritten and the label
                        // columns below are written onto the same row. Example: first values A, A,
                        // B fill rows 1, 1, 2.
                        resultGrid.Cell(num6, 1).Text =(string)list1[0];
                        cellOne =(string)list1[0];
                        resultGrid.Cell(num6, 2).Text =(string)list1[1];
                        resultGrid.Cell(num6, 3).Text =(string)list1[2];
                        resultGrid.Cell(num6, 4).Text =(string)list1[3];
                        if (Convert.ToString(list1[4]) =="1753-01-01"  ) {
                            resultGrid.Cell(num6, 5).Text ="";
                        }
                        // The non-short-circuit & evaluates both casts every time, so a non-string
                        // in list1[5] or list1[6] throws here even when the first comparison is
                        // false.
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-001") {
                            resultGrid.Cell(num6, 6).Text ="1月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-010") {
                            resultGrid.Cell(num6, 6).Text ="1月";
                        }
                        // Columns 7 to 17 follow the same pattern, each pair testing list1[5]
                        // against one literal and list1[6] against one of two literals before
                        // writing a fixed label.
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-002") {
                            resultGrid.Cell(num6, 7).Text ="2月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-011") {
                            resultGrid.Cell(num6, 7).Text ="2月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-003") {
                            resultGrid.Cell(num6, 8).Text ="3月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2022-012") {
                            resultGrid.Cell(num6, 8).Text ="3月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-004") {
                            resultGrid.Cell(num6, 9).Text ="4月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-013") {
                            resultGrid.Cell(num6, 9).Text ="4月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-005") {
                            resultGrid.Cell(num6, 10).Text ="5月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2022-016") {
                            resultGrid.Cell(num6, 10).Text ="5月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-003") {
                            resultGrid.Cell(num6, 11).Text ="6月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-014") {
                            resultGrid.Cell(num6, 11).Text ="6月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-006") {
                            resultGrid.Cell(num6, 12).Text ="7月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-015") {
                            resultGrid.Cell(num6, 12).Text ="7月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-008") {
                            resultGrid.Cell(num6, 13).Text ="8月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-017") {
                            resultGrid.Cell(num6, 13).Text ="8月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-012") {
                            resultGrid.Cell(num6, 14).Text ="2023-09";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-009") {
                            resultGrid.Cell(num6, 14).Text ="9月";
                        }
                        if ((string)list1[5]=="1753-00-01"&(string)list1[6]=="2022-12") {
                            resultGrid.Cell(num6, 15).Text ="10月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-010") {
                            resultGrid.Cell(num6, 15).Text ="10月";
                        }
                        // Both tests in this pair compare against identical literals, so the
                        // else-if can only be reached when the first test has already failed.
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-011") {
                            resultGrid.Cell(num6, 16).Text ="11月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-011") {
                            resultGrid.Cell(num6, 16).Text ="11月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-012") {
                            resultGrid.Cell(num6, 17).Text ="12月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-012") {
                            resultGrid.Cell(num6, 17).Text ="12月";
                        }
                        // Columns 18 to 25 carry range and summary labels in this branch rather
                        // than single months.
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-12") {
                            resultGrid.Cell(num6, 18).Text ="1-12月份";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-013") {
                            resultGrid.Cell(num6, 18).Text ="1-12月份";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-004") {
                            resultGrid.Cell(num6, 19).Text ="1-4月份";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-014") {
                            resultGrid.Cell(num6, 19).Text ="1-4月份";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-06") {
                            resultGrid.Cell(num6, 20).Text ="5-6月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-015") {
                            resultGrid.Cell(num6, 20).Text ="5-6月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-008") {
                            resultGrid.Cell(num6, 21).Text ="7-8月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-016") {
                            resultGrid.Cell(num6, 21).Text ="7-8月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-09") {
                            resultGrid.Cell(num6, 22).Text ="9-12月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-017") {
                            resultGrid.Cell(num6, 22).Text ="9-12月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-010") {
                            resultGrid.Cell(num6, 23).Text ="以前月份";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-010") {
                            resultGrid.Cell(num6, 23).Text ="以前月份";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-001") {
                            resultGrid.Cell(num6, 24).Text ="剩余未出货";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-01") {
                            resultGrid.Cell(num6, 24).Text ="剩余未出货";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-111") {
                            resultGrid.Cell(num6, 25).Text ="合计";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-001") {
                            resultGrid.Cell(num6, 25).Text ="合计";
                        }
                        // Reassigns the value cellOne already holds, since this branch is only
                        // entered when the two are equal.
                        cellOne =(string)list1[0];
                    }
                    else {
                        // A first value different from the previous record starts a new grid row.
                        num6++;
                        resultGrid.Cell(num6, 1).Text =(string)list1[0];
                        // cellOne is updated right after the row advance so that following records
                        // with the same first value merge into this row.
                        cellOne =(string)list1[0];
                        resultGrid.Cell(num6, 2).Text =(string)list1[1];
                        resultGrid.Cell(num6, 3).Text =(string)list1[2];
                        resultGrid.Cell(num6, 4).Text =(string)list1[3];
                        if (Convert.ToString(list1[4]) =="1753-01-01" ) {
                            resultGrid.Cell(num6, 5).Text ="";
                        }
                        // This branch uses its own literal pairs and labels, so the text of a
                        // column depends on whether the record opened its grid row here or was
                        // merged in the middle branch; for example column 6 gets "2月" here but
                        // "1月" there.
                        if ((string)list1[5] == "1753-01-01" & (string)list1[6]=="2023-01"){
                            resultGrid.Cell(num6, 6).Text ="1月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-02") {
                            resultGrid.Cell(num6, 6).Text = "2月";
                        }
                        if ((string)list1[5]== "1753-01-01" & (string)list1[6]=="2023-03") {
                            resultGrid.Cell(num6, 7).Text ="3月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-04"  ) {
                            resultGrid.Cell(num6, 7).Text ="4月";
                        }
                        // Columns 8 to 11 pair consecutive months, writing the first month's label
                        // on one match and the second month's label on the other.
                        if ((string)list1[5]== "1753-01-01"& (string)list1[6]== "2023-05") {
                            resultGrid.Cell(num6, 8).Text ="5月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-06") {
                            resultGrid.Cell(num6, 8).Text ="6月";
                        }
                        if ((string)list1[5]== "1753-01-01"&(string)list1[6]=="2023-07") {
                            resultGrid.Cell(num6, 9).Text ="7月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-08") {
                            resultGrid.Cell(num6, 9).Text ="8月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-09") {
                            resultGrid.Cell(num6, 10).Text ="9月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2022-10") {
                            resultGrid.Cell(num6, 10).Text ="10月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-011") {
                            resultGrid.Cell(num6, 11).Text ="11月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2022-12") {
                            resultGrid.Cell(num6, 11).Text ="12月";
                        }
                        // From column 12 the labels switch to summary wording, again one of two
                        // literal matches per column.
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-001") {
                            resultGrid.Cell(num6, 12).Text ="以前月份";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-10") {
                            resultGrid.Cell(num6, 12).Text ="以前月份";
                        }
                        if ((string)list1[5]== "1753-01-01"& (string)list1[6]== "2022-12") {
                            resultGrid.Cell(num6, 13).Text ="剩余未出货";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-012") {
                            resultGrid.Cell(num6, 13).Text ="剩余未出货";
                        }
                        if ((string)list1[5]== "1753-01-01" & (string)list1[6]=="2023-08") {
                            resultGrid.Cell(num6, 14).Text ="合计";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6]=="2023-08") {
                            resultGrid.Cell(num6, 14).Text ="合计";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-03") {
                            resultGrid.Cell(num6, 15).Text ="出货预测";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-08") {
                            resultGrid.Cell(num6, 15).Text ="出货预测";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-03") {
                            resultGrid.Cell(num6, 16).Text ="3-4月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-08") {
                            resultGrid.Cell(num6, 16).Text ="3-4月";
                        }
                        // Columns 17 and 18 write different labels depending on which of the two
                        // tests matches.
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-01") {
                            resultGrid.Cell(num6, 17).Text ="1月-4月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-08") {
                            resultGrid.Cell(num6, 17).Text ="出货预测";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-01") {
                            resultGrid.Cell(num6, 18).Text ="1-2月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-08") {
                            resultGrid.Cell(num6, 18).Text ="出货预测";
                        }
                        // Columns 19 to 22 repeat the month-pair pattern of columns 8 to 11.
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-05") {
                            resultGrid.Cell(num6, 19).Text ="5月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6]=="2023-06") {
                            resultGrid.Cell(num6, 19).Text ="6月";
                        }
                        if ((string)list1[5]== "1753-01-01"& (string)list1[6]== "2023-07") {
                            resultGrid.Cell(num6, 20).Text ="7月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-08" ) {
                            resultGrid.Cell(num6, 20).Text ="8月";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2022-09") {
                            resultGrid.Cell(num6, 21).Text ="9月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2022-10") {
                            resultGrid.Cell(num6, 21).Text ="10月";
                        }
                        if ((string)list1[5]== "1753-01-01" & (string)list1[6]== "2022-11") {
                            resultGrid.Cell(num6, 22).Text ="11月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6]=="2023-012") {
                            resultGrid.Cell(num6, 22).Text ="12月";
                        }
                        // Columns 23 to 25 end the row with summary labels, each written on either
                        // of two literal matches.
                        if ((string)list1[5]=="1753-01-01"& (string)list1[6]=="2023-001" ) {
                            resultGrid.Cell(num6, 23).Text ="以前月份";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-010") {
                            resultGrid.Cell(num6, 23).Text ="以前月份";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-02") {
                            resultGrid.Cell(num6, 24).Text ="剩余未出货";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-01") {
                            resultGrid.Cell(num6, 24).Text ="剩余未出货";
                        }
                        if ((string)list1[5]=="1753-01-01"&(string)list1[6]=="2023-05") {
                            resultGrid.Cell(num6, 25).Text ="5-10月";
                        }
                        else if ((string)list1[5] == "1753-01-01" & (string)list1[6] == "2023-04") {
                            resultGrid.Cell(num6, 25).Text ="5-10月";
                        }
                        // Remembers this record's first value so that the next record can be
                        // compared with it.
                        cellOne =(string)list1[0];
                    }
                }
                #region
                // Headers go into row 0 after the data loop; only columns 1 to 25 receive a header
                // here.
                resultGrid.Cell(0, 1).Text ="物料";
                resultGrid.Cell(0, 2).Text ="物料名称";
                resultGrid.Cell(0, 3).Text ="规格型号";
                resultGrid.Cell(0, 4).Text ="订单号";
                resultGrid.Cell(0, 5).Text ="最后1个月出货";
                // Columns 6 to 17 are headed by year-month strings, one per month.
                resultGrid.Cell(0, 6).Text ="2023-01";
                resultGrid.Cell(0, 7).Text ="2023-02";
                resultGrid.Cell(0, 8).Text ="2023-03";
                resultGrid.Cell(0, 9).Text ="2023-04";
                resultGrid.Cell(0, 10).Text ="2023-05";
                resultGrid.Cell(0, 11).Text ="2023-06";
                resultGrid.Cell(0, 12).Text ="2023-07";
                resultGrid.Cell(0, 13).Text ="2023-08";
                resultGrid.Cell(0, 14).Text ="2023-09";
                resultGrid.Cell(0, 15).Text ="2023-10";
                resultGrid.Cell(0, 16).Text ="2023-11";
                resultGrid.Cell(0, 17).Text ="2023-12";
                // Columns 18 to 25 are headed by yearly, quarterly and summary titles.
                resultGrid.Cell(0, 18).Text ="2023-全年";
                resultGrid.Cell(0, 19).Text ="2023-Q1";
                resultGrid.Cell(0, 20).Text ="2023-Q2";
                resultGrid.Cell(0, 21).Text ="2023-Q3";
                resultGrid.Cell(0, 22).Text ="2023-Q4";
                resultGrid.Cell(0, 23).Text ="2023-以前月份";
                resultGrid.Cell(0, 24).Text ="2023-剩余未出货";
                resultGrid.Cell(0, 25).Text ="合计";
                #endregion
                // Turns on row numbering for the grid before it is exported.
                resultGrid.DisplayRowNumber = true;//按行编号
                // The export reports success as a bool; the arguments are passed unchanged to
                // resultGrid.ExportToExcel.
                bool ccc = resultGrid.ExportToExcel("", true, false);
                // Only a true result shows a message; a false result ends the handler without any
                // notice to the user.
                if (ccc==true) {
                    // Exclamation-style OK box confirming that the data was loaded into Excel.
                    System.Windows.Forms.MessageBox.Show("数据已经成功载入Excel中请查收!", "注意", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
