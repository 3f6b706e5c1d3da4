<?xml version="1.0" encoding="utf-8"?>
<!--
  Print template of the 3-NDFL declaration (KND 1151020), format version 5.21, in its plainest form.
  Input: the XML of the declaration (Файл/Документ). Output: DOCUMENT with one SHEET per printed page;
  every page has a heading, the INN and the page number on top, then up to 30 rows of a label
  (CONSTANT) and a value (DOCFIELD) on the left and right halves of an A4 page, in millimetres.
  Pages: title page (03323014), section 1 (03323021), section 2 for each tax base (03323038), then
  each appendix present (03323045 onwards). Page guid: the file GUID's first 24 characters, "0000",
  the page kind (2 digits), the group (3 digits) and the page within the group (3 digits).
-->
<xsl:stylesheet version="1.0"
                xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:p="urn:print-nd-pdf417">
  <xsl:output method="xml" encoding="utf-8"/>

  <xsl:variable name="rows" select="30"/>
  <xsl:variable name="doc" select="/Файл/Документ"/>
  <xsl:variable name="guid" select="substring(/Файл/@ИдФайл, string-length(/Файл/@ИдФайл) - 35, 24)"/>
  <xsl:variable name="inn" select="string(($doc//ИННФЛ | $doc//ИдЕРН)[1])"/>

  <xsl:template match="/">
    <DOCUMENT version="5.21000_01">
      <xsl:call-template name="title-page"/>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323021'"/>
        <xsl:with-param name="kind" select="'02'"/>
        <xsl:with-param name="heading" select="'Раздел 1. Сведения о суммах налога'"/>
        <xsl:with-param name="attrs" select="$doc//СумНалПу//@*"/>
      </xsl:call-template>
      <xsl:for-each select="$doc//НалБаза">
        <xsl:call-template name="pages">
          <xsl:with-param name="code" select="'03323038'"/>
          <xsl:with-param name="kind" select="'03'"/>
          <xsl:with-param name="group" select="position()"/>
          <xsl:with-param name="heading" select="'Раздел 2. Расчет налоговой базы и суммы налога'"/>
          <xsl:with-param name="attrs" select="descendant-or-self::*/@*"/>
        </xsl:call-template>
      </xsl:for-each>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323045'"/>
        <xsl:with-param name="kind" select="'04'"/>
        <xsl:with-param name="heading" select="'Приложение 1. Доходы от источников в РФ'"/>
        <xsl:with-param name="attrs" select="$doc//ДоходИстРФ/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323052'"/>
        <xsl:with-param name="kind" select="'05'"/>
        <xsl:with-param name="heading" select="'Приложение 2. Доходы от источников за пределами РФ'"/>
        <xsl:with-param name="attrs" select="$doc//ДоходИстИно/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323069'"/>
        <xsl:with-param name="kind" select="'06'"/>
        <xsl:with-param name="heading" select="'Приложение 3. Предпринимательская деятельность, профессиональные вычеты'"/>
        <xsl:with-param name="attrs" select="($doc//ДоходПредпр | $doc//ПрофНалВыч)/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323076'"/>
        <xsl:with-param name="kind" select="'07'"/>
        <xsl:with-param name="heading" select="'Приложение 4. Доходы, не подлежащие налогообложению'"/>
        <xsl:with-param name="attrs" select="$doc//ДоходОсвПрев/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323083'"/>
        <xsl:with-param name="kind" select="'08'"/>
        <xsl:with-param name="heading" select="'Приложение 5. Стандартные, социальные и инвестиционные вычеты'"/>
        <xsl:with-param name="attrs" select="$doc//ВычСтандСоц/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323090'"/>
        <xsl:with-param name="kind" select="'09'"/>
        <xsl:with-param name="heading" select="'Приложение 6. Имущественные вычеты при продаже имущества'"/>
        <xsl:with-param name="attrs" select="$doc//ИмущНалВычПр/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323106'"/>
        <xsl:with-param name="kind" select="'10'"/>
        <xsl:with-param name="heading" select="'Приложение 7. Имущественные вычеты на приобретение жилья'"/>
        <xsl:with-param name="attrs" select="$doc//ИмущНалВычНов/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323113'"/>
        <xsl:with-param name="kind" select="'11'"/>
        <xsl:with-param name="heading" select="'Приложение 8. Операции с ценными бумагами'"/>
        <xsl:with-param name="attrs" select="$doc//ДохОперЦБ/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323120'"/>
        <xsl:with-param name="kind" select="'12'"/>
        <xsl:with-param name="heading" select="'Расчет к Приложению 1. Доходы от продажи имущества'"/>
        <xsl:with-param name="attrs" select="$doc//ДохПродОНИ/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323137'"/>
        <xsl:with-param name="kind" select="'13'"/>
        <xsl:with-param name="heading" select="'Расчет к Приложению 5. Социальные и инвестиционные вычеты'"/>
        <xsl:with-param name="attrs" select="$doc//ВычСоцИнв219/descendant-or-self::*/@*"/>
      </xsl:call-template>
      <xsl:call-template name="pages">
        <xsl:with-param name="code" select="'03323144'"/>
        <xsl:with-param name="kind" select="'14'"/>
        <xsl:with-param name="heading" select="'Заявление о распоряжении путем возврата'"/>
        <xsl:with-param name="attrs" select="$doc//ЗаявРаспДС/descendant-or-self::*/@*"/>
      </xsl:call-template>
    </DOCUMENT>
  </xsl:template>

  <xsl:template name="title-page">
    <xsl:variable name="np" select="$doc/СвНП/НПФЛ3"/>
    <xsl:variable name="signer" select="$doc/Подписант"/>
    <SHEET code="03323014" guid="{$guid}000001001001">
      <xsl:call-template name="header">
        <xsl:with-param name="heading" select="'Титульный лист'"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="1"/><xsl:with-param name="label" select="'Номер корректировки'"/>
        <xsl:with-param name="value" select="$doc/@НомКорр"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="2"/><xsl:with-param name="label" select="'Налоговый период (код)'"/>
        <xsl:with-param name="value" select="$doc/@Период"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="3"/><xsl:with-param name="label" select="'Отчетный год'"/>
        <xsl:with-param name="value" select="$doc/@ОтчетГод"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="4"/><xsl:with-param name="label" select="'Код налогового органа'"/>
        <xsl:with-param name="value" select="$doc/@КодНО"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="5"/><xsl:with-param name="label" select="'Код категории'"/>
        <xsl:with-param name="value" select="$np/@ДокПредст"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="6"/><xsl:with-param name="label" select="'Статус'"/>
        <xsl:with-param name="value" select="$np/@Статус"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="7"/><xsl:with-param name="label" select="'Фамилия'"/>
        <xsl:with-param name="value" select="$np/ФИОФЛ/@Фамилия"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="8"/><xsl:with-param name="label" select="'Имя'"/>
        <xsl:with-param name="value" select="$np/ФИОФЛ/@Имя"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="9"/><xsl:with-param name="label" select="'Отчество'"/>
        <xsl:with-param name="value" select="$np/ФИОФЛ/@Отчество"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="10"/><xsl:with-param name="label" select="'Дата рождения'"/>
        <xsl:with-param name="value" select="$np/СведФЛ/@ДатаРожд"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="11"/><xsl:with-param name="label" select="'Гражданство (код)'"/>
        <xsl:with-param name="value" select="$np/СведФЛ/@ОКСМ"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="12"/><xsl:with-param name="label" select="'Код вида документа'"/>
        <xsl:with-param name="value" select="$np/СведФЛ/УдЛичн/@КодВидДок"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="13"/><xsl:with-param name="label" select="'Серия и номер'"/>
        <xsl:with-param name="value" select="$np/СведФЛ/УдЛичн/@СерНомДок"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="14"/><xsl:with-param name="label" select="'Телефон'"/>
        <xsl:with-param name="value" select="$np/@Тлф"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="15"/><xsl:with-param name="label" select="'Достоверность подтверждает'"/>
        <xsl:with-param name="value" select="$signer/@ПрПодп"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="16"/><xsl:with-param name="label" select="'Представитель: фамилия'"/>
        <xsl:with-param name="value" select="$signer/ФИО/@Фамилия"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="17"/><xsl:with-param name="label" select="'Имя'"/>
        <xsl:with-param name="value" select="$signer/ФИО/@Имя"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="18"/><xsl:with-param name="label" select="'Отчество'"/>
        <xsl:with-param name="value" select="$signer/ФИО/@Отчество"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="19"/><xsl:with-param name="label" select="'Документ представителя'"/>
        <xsl:with-param name="value" select="$signer/СвПред/@НаимДок"/>
      </xsl:call-template>
      <xsl:call-template name="row">
        <xsl:with-param name="n" select="20"/><xsl:with-param name="label" select="'Дата'"/>
        <xsl:with-param name="value" select="$doc/@ДатаДок"/>
      </xsl:call-template>
    </SHEET>
  </xsl:template>

  <!-- The attributes, in document order, labelled by their names, 30 rows per page. -->
  <xsl:template name="pages">
    <xsl:param name="code"/>
    <xsl:param name="kind"/>
    <xsl:param name="group" select="1"/>
    <xsl:param name="heading"/>
    <xsl:param name="attrs"/>
    <xsl:for-each select="$attrs[position() mod $rows = 1]">
      <xsl:variable name="first" select="(position() - 1) * $rows"/>
      <SHEET code="{$code}" guid="{$guid}0000{$kind}{format-number($group, '000')}{format-number(position(), '000')}">
        <xsl:call-template name="header">
          <xsl:with-param name="heading" select="$heading"/>
        </xsl:call-template>
        <xsl:for-each select="$attrs[position() &gt; $first and position() &lt;= $first + $rows]">
          <xsl:call-template name="row">
            <xsl:with-param name="n" select="position()"/>
            <xsl:with-param name="label" select="local-name()"/>
            <xsl:with-param name="value" select="string(.)"/>
          </xsl:call-template>
        </xsl:for-each>
      </SHEET>
    </xsl:for-each>
  </xsl:template>

  <xsl:template name="header">
    <xsl:param name="heading"/>
    <CONSTANT left="10" top="8" width="17" height="8" print="t">ИНН</CONSTANT>
    <DOCFIELD left="27" top="8" width="67" height="8" print="t" dataType="0" incBarCode="1"><xsl:value-of select="$inn"/></DOCFIELD>
    <CONSTANT left="97" top="8" width="22" height="8" print="t">Стр.</CONSTANT>
    <DOCFIELD left="119" top="8" width="17" height="8" print="t" dataType="0"><p:page-number format="000"/></DOCFIELD>
    <CONSTANT left="10" top="20" width="192" height="8" print="t"><xsl:value-of select="$heading"/></CONSTANT>
  </xsl:template>

  <!-- Row n (1..30): the label on the left, the value on the right; a dotted value is a date or a number. -->
  <xsl:template name="row">
    <xsl:param name="n"/>
    <xsl:param name="label"/>
    <xsl:param name="value"/>
    <xsl:variable name="top" select="30 + 8 * ($n - 1)"/>
    <CONSTANT left="10" top="{$top}" width="92" height="8" print="t"><xsl:value-of select="$label"/></CONSTANT>
    <DOCFIELD left="105" top="{$top}" width="97" height="8" print="t" incBarCode="1">
      <xsl:attribute name="dataType">
        <xsl:choose>
          <xsl:when test="string-length($value) = 10 and substring($value, 3, 1) = '.' and substring($value, 6, 1) = '.'">2</xsl:when>
          <xsl:when test="contains($value, '.') and string(number($value)) != 'NaN'">1</xsl:when>
          <xsl:otherwise>0</xsl:otherwise>
        </xsl:choose>
      </xsl:attribute>
      <xsl:value-of select="$value"/>
    </DOCFIELD>
  </xsl:template>
</xsl:stylesheet>
