/*
 * Cancels debit and credit notes in bulk. Load sends an ActionType of "cancel" (any case) to
 * Cancel. Cancel reads a JSON array of period and noteid entries from the request body. It checks
 * each entry's period for a transfer lock, cancels the note through the inherited repository
 * calls, and writes the counts to the shared HandlerCommon.Resp.
 */
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Web;

namespace GstHandler.Controller.GSTR1
{
	public class DCNote : repDCNote, ICTRLHandler
	{
		public void Load()
		{
			if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "cancel")
			{
				this.Cancel();
				return;
			}
			// Any other ActionType sets status success with "Invalid Request", so the status alone
			// does not show whether anything happened.
			HandlerCommon.Resp.status = enstatus.success;
			HandlerCommon.Resp.msg = "Invalid Request";
		}

		private void Cancel()
		{
			string module = HandlerCommon.nvc["supply_type"];
			this.SOL = (Solution)Convert.ToInt32(HandlerCommon.nvc["invsoltyp"].ToString());
			if (!string.IsNullOrEmpty(HandlerCommon.nvc["amendment"]))
			{
				_ = HandlerCommon.nvc["amendment"].ToUpper() == "Y";
			}
			// For any solution type other than INVOICE or EWAY, Resp is left untouched.
			if (this.SOL == Solution.INVOICE || this.SOL == Solution.EWAY)
			{
				string text = string.Empty;
				using (StreamReader streamReader = new StreamReader(HttpContext.Current.Request.InputStream))
				{
					text = streamReader.ReadToEnd();
				}
				JArray jarray = JsonConvert.DeserializeObject<JArray>(text);
				int num = 0;
				int num2 = 0;
				foreach (JToken jtoken in jarray)
				{
					int num3 = int.Parse(jtoken["period"].ToString());
					int id = int.Parse(jtoken["noteid"].ToString());
					// A "success" transfer status means the period is locked. The throw ends the
					// loop, so no later entry is attempted.
					if (CheckTransferStatus(num3, module) == "success")
					{
						if (module == "out")
						{
							throw new Exception("Data locked due to transferred for filing of GSTR-1");
						}
						throw new Exception("Data locked due to transferred for filing of GSTR-3B");
					}
					if (CancelInvoice(num3, id) == "Cancel")
					{
						num2++;
					}
					else
					{
						num++;
					}
				}
				// If every note cancels, Resp is not set here. Example: three notes, two of them
				// returning "Cancel", give status error and data {"successCount":2,
				// "failedCount":1}.
				if (num > 0)
				{
					HandlerCommon.Resp.status = enstatus.error;
					HandlerCommon.Resp.msg = "Invoice can not be Cancel as it is already Generated E-Invoice / E-way Bill !";
					if (num2 > 0)
					{
						HandlerCommon.Resp.msg = string.Concat(new string[]
						{
							num.ToString(),
							" invoice(s) can not be Cancel due to already  Generated E-Invoice / E-way Bill  !"
						});
					}
					HandlerCommon.Resp.data = "{\"successCount\":" + num2.ToString() + ", \"failedCount\":" + num.ToString() + "}";
				}
			}
		}
	}
}
