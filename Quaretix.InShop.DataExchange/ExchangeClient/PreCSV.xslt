<?xml version="1.0" encoding="utf-8"?>
<!-- The CSV export's first pass (ConvertToCSVAction): every exported object becomes one row, the element the
     action writes in place of the innertext placeholder for the export config's object. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" indent="no" />
  <xsl:template match="/">
    <DATA>
      <xsl:for-each select="/*/*">
        <innertext/>
      </xsl:for-each>
    </DATA>
  </xsl:template>
</xsl:stylesheet>
