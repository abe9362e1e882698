<?xml version="1.0" encoding="utf-8"?>
<!-- Money's currency list (MoneyData/SeznamMen/Mena) to the shop's currencies (DATA/CURRENCY), by their codes. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />
  <xsl:template match="/">
    <DATA Mode="all">
      <xsl:for-each select="MoneyData/SeznamMen/Mena">
        <CURRENCY UniqueID="{Kod}">
          <CODE><xsl:value-of select="Kod" /></CODE>
          <SYMBOL><xsl:value-of select="Symbol" /></SYMBOL>
        </CURRENCY>
      </xsl:for-each>
    </DATA>
  </xsl:template>
</xsl:stylesheet>
