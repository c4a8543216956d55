<?xml version="1.0"?>
<!-- Stand-in for the phone SDK's XAML step: writes the generated part of a XAML file's x:Class. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text"/>
  <xsl:param name="resource"/>
  <xsl:template match="/">
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace <xsl:value-of select="substring-before(*/@x:Class, '.')"/>
{
	partial class <xsl:value-of select="substring-after(*/@x:Class, '.')"/>
	{<xsl:for-each select="//*[@x:Name]">
		internal <xsl:apply-templates select="." mode="type"/><xsl:value-of select="concat(' ', @x:Name, ';')"/></xsl:for-each>

		public void InitializeComponent()
		{
			Application.LoadComponent(this, new System.Uri("<xsl:value-of select="$resource"/>", System.UriKind.Relative));<xsl:for-each select="//*[@x:Name]">
			<xsl:value-of select="concat('&#10;&#9;&#9;&#9;', @x:Name, ' = (')"/><xsl:apply-templates select="." mode="type"/>)FindName("<xsl:value-of select="@x:Name"/>");</xsl:for-each>
		}
	}
}
</xsl:template>
  <!-- A clr-namespace element gets its full name; the presentation namespace is in the usings. -->
  <xsl:template match="*" mode="type">
    <xsl:if test="starts-with(namespace-uri(), 'clr-namespace:')">
      <xsl:value-of select="concat('global::', substring-before(substring-after(namespace-uri(), 'clr-namespace:'), ';'), '.')"/>
    </xsl:if>
    <xsl:value-of select="local-name()"/>
  </xsl:template>
</xsl:stylesheet>
