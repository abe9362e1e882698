<?xml version="1.0" encoding="utf-8"?>
<!-- The rules of a CSV value (included by ToCSV_General.xslt): the action writes the column separator, the
     quote and whether the first line holds the column labels in place of SEP_VALUE, QUOTE_VALUE and LE_VALUE.
     A value is enclosed in quotes; a quote inside it is doubled. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:variable name="separator"><xsl:text>SEP_VALUE</xsl:text></xsl:variable>
  <xsl:variable name="quote"><xsl:text>QUOTE_VALUE</xsl:text></xsl:variable>
  <xsl:variable name="labels"><xsl:text>LE_VALUE</xsl:text></xsl:variable>

  <xsl:template name="value">
    <xsl:param name="text" />
    <xsl:value-of select="$quote" />
    <xsl:call-template name="doubleQuotes">
      <xsl:with-param name="text" select="$text" />
    </xsl:call-template>
    <xsl:value-of select="$quote" />
  </xsl:template>

  <xsl:template name="doubleQuotes">
    <xsl:param name="text" />
    <xsl:choose>
      <xsl:when test="$quote != '' and contains($text, $quote)">
        <xsl:value-of select="concat(substring-before($text, $quote), $quote, $quote)" />
        <xsl:call-template name="doubleQuotes">
          <xsl:with-param name="text" select="substring-after($text, $quote)" />
        </xsl:call-template>
      </xsl:when>
      <xsl:otherwise>
        <xsl:value-of select="$text" />
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
