<?xml version="1.0" encoding="utf-8"?>
<!-- The shop's currencies (DATA/CURRENCY) to Money's currency list (MoneyData/SeznamMen/Mena). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8" />
  <xsl:template match="/">
    <MoneyData>
      <SeznamMen>
        <xsl:for-each select="DATA/CURRENCY">
          <Mena>
            <Kod><xsl:value-of select="CODE" /></Kod>
            <Symbol><xsl:value-of select="SYMBOL" /></Symbol>
          </Mena>
        </xsl:for-each>
      </SeznamMen>
    </MoneyData>
  </xsl:template>
</xsl:stylesheet>
