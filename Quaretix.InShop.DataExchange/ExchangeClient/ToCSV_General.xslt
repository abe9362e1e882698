<?xml version="1.0" encoding="utf-8"?>
<!-- The CSV export's second pass (ConvertToCSVAction): one line per row of the first pass, its attributes and
     elements as the columns, their names as the first line when the labels are on (CSVrules.xslt). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="CSVrules.xslt" />
  <xsl:output method="text" encoding="utf-8" />

  <xsl:template match="/">
    <xsl:if test="$labels = '1'">
      <xsl:for-each select="/*/*[1]/@* | /*/*[1]/*">
        <xsl:if test="position() &gt; 1"><xsl:value-of select="$separator" /></xsl:if>
        <xsl:call-template name="value">
          <xsl:with-param name="text" select="name()" />
        </xsl:call-template>
      </xsl:for-each>
      <xsl:text>&#10;</xsl:text>
    </xsl:if>
    <xsl:for-each select="/*/*">
      <xsl:for-each select="@* | *">
        <xsl:if test="position() &gt; 1"><xsl:value-of select="$separator" /></xsl:if>
        <xsl:call-template name="value">
          <xsl:with-param name="text" select="." />
        </xsl:call-template>
      </xsl:for-each>
      <xsl:text>&#10;</xsl:text>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
