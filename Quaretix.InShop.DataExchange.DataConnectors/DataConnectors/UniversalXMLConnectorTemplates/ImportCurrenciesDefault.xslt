<?xml version="1.0" encoding="utf-8"?>
<!-- The external system's currencies (data/currency, attributes code and symbol) to the shop's currencies (DATA/CURRENCY). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />
  <xsl:template match="/">
    <DATA Mode="all">
      <xsl:for-each select="data/currency">
        <CURRENCY UniqueID="{@code}">
          <CODE><xsl:value-of select="@code" /></CODE>
          <SYMBOL><xsl:value-of select="@symbol" /></SYMBOL>
        </CURRENCY>
      </xsl:for-each>
    </DATA>
  </xsl:template>
</xsl:stylesheet>
