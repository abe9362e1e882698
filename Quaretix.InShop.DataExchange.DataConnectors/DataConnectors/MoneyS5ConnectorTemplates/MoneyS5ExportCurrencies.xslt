<?xml version="1.0" encoding="utf-8"?>
<!-- The shop's currencies (DATA/CURRENCY) to rows of Money's currency view (records/record: code, symbol). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />
  <xsl:template match="/">
    <records>
      <xsl:for-each select="DATA/CURRENCY">
        <record>
          <code><xsl:value-of select="CODE" /></code>
          <symbol><xsl:value-of select="SYMBOL" /></symbol>
        </record>
      </xsl:for-each>
    </records>
  </xsl:template>
</xsl:stylesheet>
