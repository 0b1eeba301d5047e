/*
 * Turns the joint summaries into an HTML report. It loads the JointReport template, fills the
 * column headers with localized strings, and builds one table row per joint colour. Each row shows
 * the colour swatch, the weight and the area, and the rows replace the #{listJoints} placeholder.
 */
using MelmeNia.Core;
using MelmeNia.Data;
using MelmeNia.Resources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;

namespace MelmeNia.Logic
{
  public class CReportJoints:CReportEngine
  {
    public CReportJoints(CRoomDocument i_oRoomDocument, BackgroundWorker i_oBackgroundWorker)
      : base(i_oRoomDocument, i_oBackgroundWorker)
    {
    }

    public string GetHtmlReport(Graphics i_oGraphics)
    {
      return GetHtmlReport_Private(i_oGraphics);
    }

    private String GetHtmlReport_Private(Graphics i_oGraphics)
    {
      // Get html template

      String sHtmlTemplate = ResourceManagerEx.GetHtml("JointReport");

      // A missing template gives null, while a cancelled data run gives an empty string, so
      // callers can tell the two cases apart.
      if (CoreUtils.IsEmptyString(sHtmlTemplate)) return null;

      // Both checks are off because only area and joint totals are needed.
      CReportData oReportData = GetReportData(i_oGraphics, false, false);
      if (oReportData == null) return string.Empty;

      // Get report data

      var oStringBuilder = new StringBuilder(sHtmlTemplate.Length * 10);
      // Headers are replaced before rows are inserted, so text inside the rows is never scanned
      // for header tags.
      oStringBuilder.Append(sHtmlTemplate);

      // Replace page header tags

      oStringBuilder.Replace("RPT_COL_JOINT", ResourceManagerEx.GetString("RPT_COL_JOINT"));
      oStringBuilder.Replace("RPT_COL_AREA", ResourceManagerEx.GetString("RPT_COL_AREA"));
      oStringBuilder.Replace("RPT_COL_WEIGHT", ResourceManagerEx.GetString("RPT_COL_WEIGHT"));

      // Replace data tags


      StringBuilder oStringBuilderRow_Joint = new StringBuilder(256 * 1024);
      // Rows follow the joint dictionary's key order, that is, by RGB value.
      foreach (CJointSum oJoint in oReportData.p_sdiJointsSummary.Values)
      {
        oStringBuilderRow_Joint.Append("<tr>");

        // Builds a CSS rgb() colour from the summary colour, with its alpha left out.
        string sColorTag = string.Format("rgb({0}, {1}, {2})", oJoint.p_colJointColor.R, oJoint.p_colJointColor.G, oJoint.p_colJointColor.B);
        
        oStringBuilderRow_Joint.AppendFormat("<td><div class=\"SpectrumReportSpectrum\"><div style=\"BACKGROUND-COLOR: {0}\">Boja</div></div></td>", sColorTag);
        // Weight is shown with no decimals and group separators, and area with two decimals, both
        // in the current culture.
        oStringBuilderRow_Joint.AppendFormat("<td><div class=\"SpectrumReportSum\">{0:N0}</div></td>", oJoint.p_fSumJointKG);
        oStringBuilderRow_Joint.AppendFormat("<td><div class=\"SpectrumReportSum\">{0:0.00}</div></td>", oJoint.p_fSumJointArea);
        oStringBuilderRow_Joint.Append("</tr>");
      }

      // Every #{listJoints} occurrence receives the whole row block; with no joints it becomes
      // empty.
      oStringBuilder.Replace("#{listJoints}", oStringBuilderRow_Joint.ToString());

      return oStringBuilder.ToString();
    }
  }
}
