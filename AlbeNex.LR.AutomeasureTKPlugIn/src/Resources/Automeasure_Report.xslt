<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the auto-measure report XML (AutoMeasureOutputViewerForm.GenerateReport) into HTML. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" encoding="utf-8"/>

  <xsl:template match="/AutomeasureReport">
    <html>
      <head>
        <title>Automeasure Report</title>
        <style>
          body { font-family: Arial, sans-serif; font-size: 10pt; }
          table { border-collapse: collapse; margin-bottom: 1em; }
          th, td { border: 1px solid #999; padding: 2px 6px; text-align: right; }
          th { background: #ddd; }
          td.name { text-align: left; }
        </style>
      </head>
      <body>
        <h1>Automeasure Report</h1>
        <xsl:apply-templates select="AutomeasureRunData"/>
        <xsl:apply-templates select="ActualMeasurements|Statistics|Chart|ActualScaleBarMeasurements"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="AutomeasureRunData">
    <h2>Run</h2>
    <table>
      <tr><td class="name">Date</td><td class="name"><xsl:value-of select="@Date"/></td></tr>
      <tr><td class="name">Start</td><td class="name"><xsl:value-of select="@StartTime"/></td></tr>
      <tr><td class="name">End</td><td class="name"><xsl:value-of select="@EndTime"/></td></tr>
      <tr><td class="name">Operator</td><td class="name"><xsl:value-of select="@Operator"/></td></tr>
      <tr><td class="name">Laser Radar</td><td class="name"><xsl:value-of select="@LRHostName"/></td></tr>
      <tr><td class="name">Firmware</td><td class="name"><xsl:value-of select="@FirmwareVersion"/></td></tr>
      <tr><td class="name">Toolkit</td><td class="name"><xsl:value-of select="@ToolkitVersion"/></td></tr>
    </table>
    <h2>Starting Conditions</h2>
    <xsl:apply-templates select="StartingConditions"/>
    <h2>Run Settings</h2>
    <xsl:apply-templates select="AutomeasureRunSettings"/>
    <xsl:apply-templates select="MeasurementPlan"/>
  </xsl:template>

  <xsl:template match="StartingConditions|AutomeasureRunSettings">
    <table>
      <xsl:for-each select="Setting">
        <tr><td class="name"><xsl:value-of select="@Name"/></td><td class="name"><xsl:value-of select="."/></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>

  <xsl:template match="MeasurementPlan">
    <h2>Measurement Plan</h2>
    <table>
      <tr><th>Name</th><th>Type</th><th>Azimuth (rad)</th><th>Elevation (rad)</th><th>Range (m)</th><th>Radius (m)</th><th>Enabled</th></tr>
      <xsl:for-each select="Targets/MeasurementPlanTarget">
        <tr>
          <td class="name"><xsl:value-of select="@Name"/></td>
          <td class="name"><xsl:value-of select="@TargetType"/></td>
          <td><xsl:value-of select="format-number(@Azimuth, '0.000000')"/></td>
          <td><xsl:value-of select="format-number(@Elevation, '0.000000')"/></td>
          <td><xsl:value-of select="format-number(@Range, '0.000000')"/></td>
          <td><xsl:value-of select="format-number(@Radius, '0.000000')"/></td>
          <td><xsl:value-of select="@Enabled"/></td>
        </tr>
      </xsl:for-each>
    </table>
    <xsl:if test="ScaleBarAssignments/ScaleBarAssignment">
      <h3>Scale Bars</h3>
      <table>
        <tr><th>Target 1</th><th>Target 2</th><th>Colours</th><th>Length</th></tr>
        <xsl:for-each select="ScaleBarAssignments/ScaleBarAssignment">
          <tr>
            <td class="name"><xsl:value-of select="@Target1"/></td>
            <td class="name"><xsl:value-of select="@Target2"/></td>
            <td class="name"><xsl:value-of select="ScaleBarAssignment/@Color1"/>-<xsl:value-of select="ScaleBarAssignment/@Color2"/></td>
            <td><xsl:value-of select="ScaleBarAssignment/@Length"/></td>
          </tr>
        </xsl:for-each>
      </table>
    </xsl:if>
  </xsl:template>

  <xsl:template match="ActualMeasurements">
    <h2>Measurements</h2>
    <table>
      <tr><th>#</th><th>Target</th><th>Type</th><th>Az (<xsl:value-of select="@AngularUnitsAbbrev"/>)</th><th>El (<xsl:value-of select="@AngularUnitsAbbrev"/>)</th><th>Range (<xsl:value-of select="@LinearUnitsAbbrev"/>)</th><th>Diameter</th><th>Quality</th><th>Time</th></tr>
      <xsl:for-each select="MeasuredTarget">
        <tr>
          <td><xsl:value-of select="@Num"/></td>
          <td class="name"><xsl:value-of select="@TargetName"/></td>
          <td class="name"><xsl:value-of select="@TargetType"/></td>
          <td><xsl:value-of select="@Az"/></td>
          <td><xsl:value-of select="@El"/></td>
          <td><xsl:value-of select="@Range"/></td>
          <td><xsl:value-of select="@Diameter"/></td>
          <td><xsl:value-of select="@Quality"/></td>
          <td><xsl:value-of select="@Time"/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>

  <xsl:template match="Statistics">
    <h2>Statistics <xsl:value-of select="@UnitsAbbrev"/></h2>
    <table>
      <tr><th>Target</th><th>Count</th><th>Mean</th><th>Std. Dev.</th><th>Min</th><th>Max</th><th>Range</th></tr>
      <xsl:for-each select="TargetStatistics">
        <tr>
          <td class="name"><xsl:value-of select="@TargetName"/></td>
          <td><xsl:value-of select="@Count"/></td>
          <td><xsl:value-of select="@Mean"/></td>
          <td><xsl:value-of select="@StandardDeviation"/></td>
          <td><xsl:value-of select="@Min"/></td>
          <td><xsl:value-of select="@Max"/></td>
          <td><xsl:value-of select="@Range"/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>

  <xsl:template match="Chart">
    <p><img alt="chart" src="{normalize-space(.)}"/></p>
  </xsl:template>

  <xsl:template match="ActualScaleBarMeasurements">
    <h2>Scale Bar Measurements</h2>
    <table>
      <tr><th>#</th><th>Scale Bar</th><th>Target 1</th><th>Target 2</th><th>Error (<xsl:value-of select="@LinearUnitsAbbrev"/>)</th><th>Distance</th><th>Time</th></tr>
      <xsl:for-each select="ScaleBarMeasurement">
        <tr>
          <td><xsl:value-of select="@Num"/></td>
          <td class="name"><xsl:value-of select="@ScaleBarName"/></td>
          <td class="name"><xsl:value-of select="@Tb1"/></td>
          <td class="name"><xsl:value-of select="@Tb2"/></td>
          <td><xsl:value-of select="@Error"/></td>
          <td><xsl:value-of select="@Distance"/></td>
          <td><xsl:value-of select="@Time"/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
