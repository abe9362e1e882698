<?xml version="1.0" encoding="utf-8"?>
<!-- The CSV export's first pass for a collection of an exported object (ConvertToCSVAction): the action writes
     the templates of its items in place of the innertext placeholder; each item becomes one row. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" indent="no" />
  <xsl:template match="/">
    <DATA>
      <xsl:apply-templates select="/*/*" />
    </DATA>
  </xsl:template>
  <innertext/>
</xsl:stylesheet>
