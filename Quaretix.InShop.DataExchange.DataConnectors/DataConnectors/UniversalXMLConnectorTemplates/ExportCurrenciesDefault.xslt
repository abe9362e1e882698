<?xml version="1.0" encoding="utf-8"?>
<!-- The shop's currencies (DATA/CURRENCY) to the external system's currencies (data/currency, attributes code and symbol). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />
  <xsl:template match="/">
    <data>
      <xsl:for-each select="DATA/CURRENCY">
        <currency code="{CODE}" symbol="{SYMBOL}" />
      </xsl:for-each>
    </data>
  </xsl:template>
</xsl:stylesheet>
