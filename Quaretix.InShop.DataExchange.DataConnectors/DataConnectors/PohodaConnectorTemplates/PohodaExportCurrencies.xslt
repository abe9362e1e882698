<?xml version="1.0" encoding="utf-8"?>
<!-- The shop's currencies (DATA/CURRENCY) to a Pohoda data pack (dataPack/dataPackItem/currency), an item a currency. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />
  <xsl:template match="/">
    <dataPack id="currencies" application="InShop" version="2.0">
      <xsl:for-each select="DATA/CURRENCY">
        <dataPackItem id="{CODE}" version="2.0">
          <currency>
            <code><xsl:value-of select="CODE" /></code>
            <symbol><xsl:value-of select="SYMBOL" /></symbol>
          </currency>
        </dataPackItem>
      </xsl:for-each>
    </dataPack>
  </xsl:template>
</xsl:stylesheet>
